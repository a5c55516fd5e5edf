/*
 * Checks how ControllerReport frames HID reports and how NutuController exchanges commands over a
 * fake device. TestHidDevice stands in for the USB controller. It captures the read callback so
 * the test can push incoming reports, and it keeps the last report written. The test places this
 * device on the UsbHidPacketizer singleton by reflection. It then sends text packets and checks
 * both the raised event and the acknowledgement written back.
 */
using System.Linq;
using System.Text;
using HidLibrary;
using SpanHWService.Controllers;
using Xunit;

namespace SpanHWService.Tests
{
    public class NutuLinkTests
    {
        /// <summary>
        /// A controller on the test's side of the USB link: it keeps the read callback and the
        /// reports written to it.
        /// </summary>
        private class TestHidDevice : IHidDevice
        {
            public ReadReportCallback ReadCallback;
            public HidReport Written;

            public HidReport CreateReport()
            {
                // A 65-byte report is a report ID plus 64 data bytes: three header bytes and 61
                // payload bytes.
                return new HidReport(65);
            }

            public bool WriteReport(HidReport report)
            {
                Written = report;
                return true;
            }

            public void ReadReport(ReadReportCallback callback)
            {
                ReadCallback = callback;
            }
        }

        /// <summary>
        /// Builds a report as the device would deliver it. The size is one more than the data
        /// length, to hold the report ID.
        /// </summary>
        private static HidReport Incoming(byte reportId, params byte[] data)
        {
            HidReport report = new HidReport(data.Length + 1);
            report.ReportId = reportId;
            report.Data = data;
            return report;
        }

        private static void Send(TestHidDevice device, string text)
        {
            byte[] packet = Encoding.Default.GetBytes(text);
            // Frames the text as report ID 3 with header bytes 0, length, 0, then pads it with
            // zeros to 61 bytes. For example, "OK\0" gives a length of 3 and 58 padding bytes.
            device.ReadCallback(Incoming(3, new byte[] { 0, (byte)packet.Length, 0 }.Concat(packet).Concat(new byte[61 - packet.Length]).ToArray()));
        }

        [Fact]
        public void ControllerReportFramingRules()
        {
            // The header 0, 2, 0 declares two payload bytes, so of 'O', 'K', 9 only "OK" is kept.
            ControllerReport received = new ControllerReport(Incoming(3, 0, 2, 0, (byte)'O', (byte)'K', 9));
            Assert.True(received.Exists);
            Assert.Equal(Encoding.ASCII.GetBytes("OK"), received.Data);

            // Refused reports are one with a zero length, one that declares 5 bytes but carries 2,
            // and one with report ID 1 instead of 3.
            Assert.False(new ControllerReport(Incoming(3, 0, 0, 0)).Exists);
            Assert.False(new ControllerReport(Incoming(3, 0, 5, 0, 1, 2)).Exists);
            Assert.False(new ControllerReport(Incoming(1, 0, 1, 0, 1)).Exists);

            TestHidDevice device = new TestHidDevice();
            ControllerReport sent = new ControllerReport(device, new byte[61]);
            // Outgoing reports use ID 1 and the header 0, 61, 0 for a 61-byte payload. A 62-byte
            // payload does not fit and leaves Exists false.
            Assert.Equal(new byte[] { 1, 0, 61, 0 }, new[] { sent.Report.ReportId }.Concat(sent.Report.Data.Take(3)));
            Assert.False(new ControllerReport(device, new byte[62]).Exists);
        }

        [Fact]
        public void CommandIsAcknowledgedAndRaised()
        {
            TestHidDevice device = new TestHidDevice();
            NutuController nutuController = new NutuController();
            string received = null;
            nutuController.OnUsbDataReceived += (sender, e) => received = ((NutuControllerEventArgs)e).DataStr;

            // The fake device is set on the packetizer singleton both before and after
            // initialisation, so reads and writes go through TestHidDevice.
            SpanSystem.SetOnInternal("UsbHidPacketizer", "Instance", "HidDevice", device);
            nutuController.InitializeNutuController();
            SpanSystem.SetOnInternal("UsbHidPacketizer", "Instance", "HidDevice", device);

            // "CNFG\0" is raised as "CNFG" with the terminator stripped. It is answered with
            // "ACKP:" plus the command in an ID 1 report.
            Send(device, "CNFG\0");

            Assert.Equal("CNFG", received);
            Assert.Equal(new ControllerReport(device, Encoding.Default.GetBytes("ACKP:CNFG")).Report.Data, device.Written.Data);
            Assert.Equal(1, device.Written.ReportId);

            // a packet with no terminating "\0", and one shorter than the four characters echoed
            Send(device, "ORNT");
            Assert.Equal("ORNT", received);
            Send(device, "OK\0");
            Assert.Equal("OK", received);
            // The acknowledgement echoes the short command whole, as "ACKP:OK".
            Assert.Equal(new ControllerReport(device, Encoding.Default.GetBytes("ACKP:OK")).Report.Data, device.Written.Data);
        }
    }
}
