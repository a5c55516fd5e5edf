// Stand-in for the HidLibrary package, which NuGet does not serve here. It holds only the members
// that SpanHWService calls and hands the USB work on to the HidSharp package.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace HidLibrary
{
    public delegate void ReadReportCallback(HidReport report);

    public class HidDeviceData
    {
        public enum ReadStatus
        {
            Success,
            WaitTimedOut,
            NotConnected
        }
    }

    /// <summary>
    /// One HID report. Data holds the report without its leading report id byte.
    /// </summary>
    public class HidReport
    {
        public HidReport(int reportSize)
        {
            Data = new byte[Math.Max(reportSize - 1, 0)];
        }

        public byte ReportId { get; set; }
        public byte[] Data { get; set; }
        public HidDeviceData.ReadStatus ReadStatus { get; set; }
    }

    public interface IHidDevice
    {
        HidReport CreateReport();
        bool WriteReport(HidReport report);
        void ReadReport(ReadReportCallback callback);
    }

    public class HidDevice : IHidDevice
    {
        private readonly HidSharp.HidDevice device;
        private HidSharp.HidStream stream;

        internal HidDevice(HidSharp.HidDevice device)
        {
            this.device = device;
        }

        public HidReport CreateReport()
        {
            return new HidReport(device.GetMaxOutputReportLength());
        }

        /// <summary>
        /// Sends the report id followed by the data; false when the device can not be written.
        /// </summary>
        public bool WriteReport(HidReport report)
        {
            try
            {
                byte[] buffer = new byte[report.Data.Length + 1];
                buffer[0] = report.ReportId;
                Array.Copy(report.Data, 0, buffer, 1, report.Data.Length);
                OpenStream().Write(buffer);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Waits for one input report on the thread pool and calls back with it. A device that can
        /// not be read any more gives an empty report with NotConnected.
        /// </summary>
        public void ReadReport(ReadReportCallback callback)
        {
            Task.Run(() =>
            {
                HidReport report = new HidReport(device.GetMaxInputReportLength());
                try
                {
                    byte[] buffer = OpenStream().Read();
                    report.ReportId = buffer[0];
                    Array.Copy(buffer, 1, report.Data, 0, Math.Min(buffer.Length - 1, report.Data.Length));
                    report.ReadStatus = HidDeviceData.ReadStatus.Success;
                }
                catch (Exception)
                {
                    report.ReadStatus = HidDeviceData.ReadStatus.NotConnected;
                }
                callback(report);
            });
        }

        public override string ToString()
        {
            return device.DevicePath;
        }

        private HidSharp.HidStream OpenStream()
        {
            lock (device)
            {
                if (stream == null)
                {
                    stream = device.Open();
                    stream.ReadTimeout = Timeout.Infinite;
                }
                return stream;
            }
        }
    }

    public static class HidDevices
    {
        public static IEnumerable<HidDevice> Enumerate(int vendorId)
        {
            return HidSharp.DeviceList.Local.GetHidDevices(vendorId).Select(device => new HidDevice(device));
        }
    }
}
