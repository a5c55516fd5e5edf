using System;
using HidLibrary;
namespace SpanHWService
{
    /// <summary>
    /// Wraps a HID report that carries a data packet: a header with the length, followed by the data.
    /// </summary>
    public class ControllerReport
    {
        #region Constructor

        /// <summary>
        /// Constructor for received reports.
        /// </summary>
        /// <param name="hidReport"></param>
        public ControllerReport(HidReport hidReport)
        {
            // Kept when the report is not id 3 or is too short: Exists false, Length 0, Data null.
            Length   = 0;
            Exists   = false;
            _data    = null;
            Report   = hidReport;
            
            //! At least the header must exist
            if (hidReport.ReportId == 3 && hidReport.Data.Length > 3)
            {
                //! If length exists, it must equal to data size.
                Length = (Int16)(hidReport.Data[1] | (hidReport.Data[2]) << 8); //lint !e647

                //  Get data if it exists
                if (Length <= hidReport.Data.Length - 3)
                {
                    // Layout: bytes 1-2 hold the length, low byte first, and data starts at byte
                    // 3. E.g. 0x10, 0x00 copies 16 bytes.
                    Array.Resize(ref _data, Length);
                    Array.Copy(hidReport.Data, 3, _data, 0, Length);
                    Exists = true;
                }
            }
        }
        /// <summary>
        /// Builds an outgoing report with id 1. If the packet plus the 3-byte header does not fit,
        /// Exists stays false and the report carries no data.
        /// </summary>
        public ControllerReport(IHidDevice hidDevice, byte[] packet)
        {
            Report = hidDevice.CreateReport();
            Report.ReportId = 1;
            if (packet.Length + 3 <= Report.Data.Length)
            {
                // Data is the caller's array, not a copy.
                _data = packet;
                Length = (Int16)packet.Length;
                Exists = true;
                Report.Data[0] = 0x00;
                // Length is written low byte first; e.g. a 300-byte packet gives 0x2C, 0x01.
                Report.Data[1] = (Byte)(Length     );
                Report.Data[2] = (Byte)(Length >> 8);
                Array.Copy(packet,0,Report.Data,3,Length);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// True if packet exists
        /// </summary>
        public bool Exists  { get; private set; }

        /// <summary>
        /// Data contained in the packet
        /// </summary>
        public byte[] Data  { get { return _data;  } }

        /// <summary>
        ///  Length of data
        /// </summary>
        public Int16  Length{ get; private set; }

        /// <summary>
        /// Hid Report This must persist or read data becomes unusable.
        /// </summary>
        public HidReport Report { get; private set; }
        #endregion

        #region Private Fields

        readonly byte[] _data;

        #endregion
    }
}
