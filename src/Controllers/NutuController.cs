/*
 * Finds HID devices by a fixed vendor id, hands the selected one to the shared UsbHidPacketizer
 * instance, and relays the packetizer's events. Each received payload is decoded to text, cut at
 * its first NUL and acknowledged back through the same packetizer. It is then raised as
 * OnUsbDataReceived, with the text in NutuControllerEventArgs, while transmit events are forwarded
 * unchanged. Nothing is relayed until InitializeNutuController has subscribed to the packetizer.
 */
using HidLibrary;
using System;
using System.Linq;
using System.Text;

namespace SpanHWService.Controllers
{
    public class NutuController : INutuController
    {
        public delegate void NutuUsbDataReceived(object sender, EventArgs e);
        public delegate void NutuUsbDataTransmitted(object sender, EventArgs e);
        public delegate void ReadHandlerDelegate(HidReport report);
        public event NutuUsbDataReceived OnUsbDataReceived;
        public event NutuUsbDataTransmitted OnUsbDataTransmitted;

        private HidDevice[] _deviceList;
        private HidDevice _selectedDevice;
        private int _selectedDeviceIndex;
        private const ushort CONTROLLER_USB_VID = 0x2186;

        /// <summary>
        /// Rebuilds the device list and keeps the saved index when it is still in range, else falls
        /// back to the first device. With no devices found, the selection keeps its previous value,
        /// which is null before any device was seen. Returns false only when enumeration throws.
        /// </summary>
        private bool RefreshDevices()
        {
            try
            {
                _deviceList = HidDevices.Enumerate(CONTROLLER_USB_VID).ToArray();
                if (_selectedDeviceIndex < _deviceList.Length)
                {
                    _selectedDevice = _deviceList[_selectedDeviceIndex];
                }
                else if (_deviceList.Length > 0)
                {
                    _selectedDevice = _deviceList[0];
                    _selectedDeviceIndex = 0;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        //Launch this from init function
        public void InitializeNutuController()
        {
            // Subscribes to the packetizer singleton, so a second call subscribes again and every
            // event is then relayed twice.
            UsbHidPacketizer.Instance.DataReceiveEvent += Instance_DataReceiveEvent;
            UsbHidPacketizer.Instance.DataTransmitEvent += Instance_DataTransmitEvent;

            try {
                RefreshDevices();
                UsbHidPacketizer.Instance.HidDevice = _selectedDevice;
            }
            catch
            {
                Console.WriteLine("Nutu Controller was not found.");
            }
        }


        private HidDevice GetSelectedDevice()
        {
            return _selectedDevice;
        }


        private void Instance_DataTransmitEvent(object sender, EventArgs e)
        {
            if (OnUsbDataTransmitted != null)
            {
                OnUsbDataTransmitted(sender, e);
            }
        }

        // This event function captures messages from Nutu controller
        // The message is expected in the buffer so far as passed to this function in the 'e' argument

        private void Instance_DataReceiveEvent(object sender, EventArgs e)
        {
            // The cast throws if the packetizer raises this event with any other args type.
            var args = (UsbHidPacketizer.UsbDataEventArgs)e;
            var data = args.Data;
            if (data == null)
                return;
            
            // Decoded with Encoding.Default. Example: bytes of "MOVE12\0\0" give "MOVE12", so the
            // device is sent "ACKP:MOVE" and subscribers get "MOVE12". The ack is sent even when
            // nobody is subscribed.
            string dataString = Encoding.Default.GetString(data);
            // The payload is treated as null-terminated; without a "\0" the whole payload is kept.
            dataString = dataString.Split('\0')[0];
            
            // The reply echoes the first four characters, or the whole payload when it is shorter.
            UsbHidPacketizer.Instance.writePacket(Encoding.Default.GetBytes("ACKP:" + dataString.Substring(0, Math.Min(4, dataString.Length))));

            if (OnUsbDataReceived != null)
            {
                OnUsbDataReceived(sender, new NutuControllerEventArgs(dataString));
            }
        }
    }

    public class NutuControllerEventArgs : EventArgs
    {
        public readonly string DataStr;
        public NutuControllerEventArgs(string args)
        {
            DataStr = args;
        }
    }
}
