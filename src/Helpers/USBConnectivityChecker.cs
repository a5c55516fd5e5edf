/*
 * Counts Plug and Play entities through WMI whose device id starts with one fixed HID vendor,
 * product and interface prefix.
 */
using System.Management;

namespace SpanHWService.Helpers
{
    class USBConnectivityChecker : IUSBConnectivityChecker
    {
        public int GetConnectedDevices()
        {
            ManagementObjectCollection collection = null;
            using (var driveQuery = new ManagementObjectSearcher("Select * From Win32_PnPEntity Where DeviceID Like \"HID\\\\VID_055E&PID_0213&MI_01%\""))
            {
                collection = driveQuery.Get();
            }

            // Disposing the collection after reading Count releases its WMI objects.
            using (collection)
            {
                return collection.Count;
            }
        }
    }
}
