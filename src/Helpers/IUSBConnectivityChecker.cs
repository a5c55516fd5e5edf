/*
 * Declares one query that returns the number of connected USB devices as an int.
 */
namespace SpanHWService.Helpers
{
    public interface IUSBConnectivityChecker
    {

        int GetConnectedDevices();
    }
}
