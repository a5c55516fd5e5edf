using System;
using System.Linq;
using System.Threading;
using HidLibrary;

namespace SpanHWService
{
    /// <summary>
    /// Singleton around one HID device. A chain of asynchronous reads caches the latest report.
    /// readPacket waits for that report, and writePacket sends one framed packet.
    /// </summary>
    class UsbHidPacketizer
    {
        public class UsbDataEventArgs : EventArgs
        {
            public byte[] Data { get; set; }

        }

        #region Singleton
        public static UsbHidPacketizer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UsbHidPacketizer();
                }
                return instance;
            }
        }
        public event EventHandler DataReceiveEvent;
        public event EventHandler DataTransmitEvent;

        private UsbHidPacketizer() { }
        private static UsbHidPacketizer instance;
        #endregion

        #region Public Properties
        public IHidDevice HidDevice
        {
            set            
            {
                // Reading starts as soon as a device is set. If a read chain is already running,
                // no second one starts, and the running chain uses the new device on its next
                // ReadReport.
                _hidDevice = value;

                BeginReadReport();
                Console.WriteLine(value.ToString());
            }
            get            
            {
                return _hidDevice;
            }
        }
        #endregion

        #region Public Methods


        //! Read USB Packet

        private AutoResetEvent waitHandle = new AutoResetEvent(false);

        /// <summary>
        /// Returns an empty array when the report holds no valid packet. Throws after two 2.5 s
        /// waits with no report.
        /// </summary>
        public void readPacket(out byte[] packet)
        {
            packet = new byte[0];

            if (_isReading == 0)
            {
                BeginReadReport();
            }
            _lastReport = null;
                

            //This getsdata from the nutu callback function OnReport;
            waitHandle.WaitOne(2500);
            
            //If we cannot get data only wait for 2.5s once more
            if (_lastReport == null)
            {
                // The event can still be signaled from an earlier report, so the first wait may
                // return at once with nothing cached. This second wait covers that case.
                waitHandle.WaitOne(2500);
            }
            
            //If we waited 2x2.5 -> 5s and still havent gotten a packet throw an error
            if (_lastReport == null)
                throw new TimeoutException("No read callback called");

            // Copied to a local because the callback thread can overwrite the field.
            HidReport reasult = _lastReport; // we take the latest report out

            switch (reasult.ReadStatus)
            {
                case HidDeviceData.ReadStatus.Success:
                    var ctrlReport = new ControllerReport(reasult);
                    if (ctrlReport.Exists)
                    {
                        packet = ctrlReport.Data;
                    }
                    break;
                case HidDeviceData.ReadStatus.WaitTimedOut:
                    throw new TimeoutException();
                default:
                    throw new Exception("Read Failed: " + reasult.ReadStatus);
            }

            _lastReport = null;//one we read it, we zero it out
        }

        //! Write USB packet
        public void writePacket(Byte[] packet)
        {
            ControllerReport report = new ControllerReport(_hidDevice, packet);
            if (!report.Exists)
                throw new Exception("Failed to create report. Size to large perhaps?");
            if (!_hidDevice.WriteReport(report.Report))
                throw new Exception("Write Failed...");

            if(DataTransmitEvent != null)
            {
                UsbDataEventArgs e = new UsbDataEventArgs();
                e.Data = report.Data;
                DataTransmitEvent(this, e);
            }
        }

        //! Not currently used.  Implemented for future expandability
        public void abortPacket()
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The flag makes sure only one read chain runs at a time.
        /// </summary>
        private void BeginReadReport()
        {
            // HidLibrary's ReadReport doesn't block.  The report is waited for on the async thread
            // pool instead.  This starts the often recurring check.
            if (Interlocked.CompareExchange(ref _isReading,1,0) == 1)
                return;
            _hidDevice.ReadReport(OnReport);
        }
        //! Report has been received
        private void OnReport(HidReport report)
        {

            // Reports with zero at bytes 0, 1 and 3 are only logged: they are neither cached nor
            // signaled. Every report schedules the next read. After NotConnected the flag is
            // cleared, so readPacket or setting a device restarts the chain.
            if (report.Data[0] == 0x00 && report.Data[1] == 0x00 && report.Data[3] == 0x00)
                Console.WriteLine("Received empty report!!?!?:  " + BitConverter.ToString(report.Data));
            else
            {
                //cache report
                _lastReport = report; //save it to the autoReset class
                // Signaled before subscribers run, so a waiting readPacket is released without
                // waiting for them.
                waitHandle.Set();               //SET = open the flood gates

                //! Notify subscribers of events
                if (DataReceiveEvent != null)
                {
                    var e = new UsbDataEventArgs();
                    // Data is null when the report has no valid packet.
                    e.Data = new ControllerReport(report).Data;
                    DataReceiveEvent(this, e);
                }
            }

            //schedule bytes to be read from the hidDevice
            if (report.ReadStatus != HidDeviceData.ReadStatus.NotConnected)
                    _hidDevice.ReadReport(OnReport);
            else
                _isReading = 0;
        }

        #endregion

        #region Private Fields
        IHidDevice _hidDevice;
        HidReport _lastReport;
        int _isReading;
        const int _readPacketTimeoutMs = 5000;
        #endregion
    }
}
