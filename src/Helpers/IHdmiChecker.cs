/*
 * Declares an HDMI checker with an initialization call and a connectivity-change event.
 */
namespace SpanHWService.Helpers
{
    interface IHdmiChecker
    {
        void Initialize();
        event HdmiChecker.HDMIConnected OnHDMIConnectivityChanged;
    }
}
