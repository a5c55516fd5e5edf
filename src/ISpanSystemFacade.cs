/*
 * Declares the facade the rest of the service calls for projector calibration, screen warping,
 * alignment settings, initialization and exit code. It also exposes events for showing or hiding
 * the main window, NAM Ethernet and HDMI connectivity changes, and warping completion.
 */
using SpanHWService.Models;

namespace SpanHWService
{
    public interface ISpanSystemFacade
    {
       
        string CalibrateProjector(bool IsAutomaticCalibration);
        string WarpScreen();

        string SetImageAlignmentSettings(NamConfig namConfig);
        NamConfig GetPreviousSettings();
        string Initialize();
        int getExitCode();

        event SpanSystemFacade.HideShowMainWindow OnHideShowMainWindow;
        event SpanSystemFacade.NamEthernetConnectivityChanged_SpanFacade OnNamEthernetConnectivityChanged;
        event SpanSystemFacade.WarpingCompleted OnSpanFacadeWarpingCompleted;
        event SpanSystemFacade.NamHDMIConnectivityChanged_SpanFacade OnNamHDMIConnectivityChanged;
        
        bool IsUSBConnected();
    }
}
