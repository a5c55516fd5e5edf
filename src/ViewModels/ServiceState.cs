/*
 * Lists the states the view models can be in, from home control through the alignment screens to
 * countdown and error.
 */
namespace SpanHWService.ViewModels
{
    public enum ServiceState { HomeControl, ImageAlignment, ImageAlignmentSettings, TouchAlignment, TouchAlignmentSettings, CountDown, Error }
}
