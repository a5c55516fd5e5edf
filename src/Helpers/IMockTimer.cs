/*
 * Declares a timer with start and stop calls and an event raised on each tick.
 */
using System;

namespace SpanHWService.Helpers
{
    public interface IMockTimer
    {
        void TimerStart();
        void TimerStop();
        event EventHandler TimerTick;
    }
}
