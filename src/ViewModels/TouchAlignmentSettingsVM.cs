namespace SpanHWService.ViewModels
{
    /// <summary>
    /// View-model of the touch calibration settings screen; no members.
    /// </summary>
    public class TouchAlignmentSettingsVM
    {
    }
}
