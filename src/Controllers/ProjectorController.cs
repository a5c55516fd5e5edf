using System;
using System.Runtime.InteropServices;
using System.Windows;
using SpanHWService.Tools;

namespace SpanHWService.Controllers
{

    public class ProjectorController: IProjectorController
    {
        
        //declaring structures 

        /// <summary>
        /// Struct <c>TR25_DEVICE</c> that simulates library structure of available projector
        /// </summary>
        /// <remarks>
        /// Refer to library API for more Information
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct TR25_DEVICE
        {
            public IntPtr hid_device;
            public IntPtr img_device;
            public IntPtr last_error_str;
            /// Return Type: unsigned int
            public UInt32 last_error_num;
            /// Return Type: BYTE->unsigned char
            public byte prj_type;
            /// Return Type: BYTE->unsigned char
            public byte touch_model;
            public ushort sensitivity;
        }

        /// <summary>
        /// Struct <c>TR25_DEVICE_INFO</c> that simulates library structure for found projector information
        /// </summary>
        /// <remarks>
        /// Refer to library API for more Information
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct TR25_DEVICE_INFO
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string hid_path;
            public Int16 vendor_id;
            public Int16 product_id;
            /// <summary>
            /// A bool is marshalled as a 4-byte Win32 BOOL by default. That size is part of the
            /// layout.
            /// </summary>
            public bool libusb_presented;
            public IntPtr next;
        }

        /// <summary>
        /// Struct <c>DISPLAY_DEVICE</c> that describes a display device returned by EnumDisplayDevices
        /// </summary>
        public struct DISPLAY_DEVICE
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            [MarshalAs(UnmanagedType.U4)]
            public DisplayDeviceStateFlags StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        [Flags]
        public enum DisplayDeviceStateFlags : int
        {
            AttachedToDesktop = 0x1,
            MultiDriver = 0x2,
            PrimaryDevice = 0x4,
            MirroringDriver = 0x8,
            /// <summary>
            /// 0x16 is used exactly as written. It shares bits with MultiDriver and PrimaryDevice.
            /// </summary>
            VGACompatible = 0x16,
            Removable = 0x20,
            ModesPruned = 0x8000000,
            Remote = 0x4000000,
            Disconnect = 0x2000000
        }
        
        
        // import library methods

        [DllImport(DLL_Path, EntryPoint = "showMessageBox")]
        public static extern void showMessageBox(string text, string caption);

        [DllImport(DLL_Path)]
        public static extern int tr25Init();

        [DllImport(DLL_Path)]
        public static extern void tr25Exit();


        [DllImport(DLL_Path)]
        public static extern IntPtr tr25Enumerate();

        [DllImport(DLL_Path)]
        public static extern IntPtr tr25OpenDevice([MarshalAs(UnmanagedType.LPStr)] string hid_path);

        [DllImport(DLL_Path)]
        public static extern int tr25SetSensitivity(ref TR25_DEVICE dev, int level);

        [DllImport(DLL_Path)]
        public static extern int tr25GetSensitivity(ref TR25_DEVICE dev, ref ushort level);

        [DllImport(DLL_Path)]
        public static extern int tr25SetTouchMode(ref TR25_DEVICE dev, int PEN_TOUCH);

        [DllImport(DLL_Path)]
        public static extern int tr25GetTouchMode(ref TR25_DEVICE dev, ref ushort PEN_TOUCH);

        [DllImport(DLL_Path)]
        public static extern int tr25DoAutoCalibration(ref TR25_DEVICE dev, int screenIdx);

        [DllImport(DLL_Path)]
        public static extern int tr25DoManualCalibration(ref TR25_DEVICE dev, int screenIdx);

        [DllImport("user32.dll")]
        public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);


        const string DLL_Path = "tr25api.dll";
        const int minSensitivity = 0;
        const int maxSensitivity = 10;

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern uint _controlfp(uint newcw, uint mask);

        /// <summary>
        /// Loads the full exception mask (_MCW_EM) with only _EM_INVALID set. Afterwards only the
        /// invalid-operation exception stays masked, so the other floating-point exceptions are
        /// unmasked.
        /// </summary>
        const uint _MCW_EM = 0x0008001FU;
        const uint _EM_INVALID = 0x00000010;
        /// <summary>
        /// Called straight after tr25Init so the control word that call changed is overwritten.
        /// </summary>
        public static void FixFPU()
        {
            _controlfp(_MCW_EM, _EM_INVALID);//fix FPU control mask
        }

        public bool isInitialized = false;
        public ushort currentSensitivity = 1;
        public ushort currentTouchMode = 1;
        private TR25_DEVICE_INFO tr25Devices;
        public bool currentlyAuto = true;
        public bool isAuto = true;
        private TR25_DEVICE_INFO currentDeviceInfo;
        private TR25_DEVICE currentDevice;
        public bool projectorNotFound = false;

        private bool isCalibrating;



        /// <summary>
        /// Function <c>initializeProjectors</c> that initializes projections,
        /// counts available projectors,
        /// gets them sensotivity,
        /// gets them current setting of touch mode
        /// all this stuff is happening in vis library
        /// </summary>
        /// <remarks>
        /// If there is some error in processing of this function, it means that interactive whiteboard is not connected,
        /// in this case function marks the projector as not found.
        /// </remarks>
        public void initializeProjectors()
        {
            // Initialisation happens only once. Any failing step below leaves isInitialized false,
            // so a later call retries.
            if (isInitialized)
            {
                return;
            }
            try
            {
                int tr25InitResult = tr25Init();
                FixFPU();

                if (tr25InitResult != 0)
                {
                    return;
                }

                //check for projectors in the users PC
                tr25Devices = (TR25_DEVICE_INFO)Marshal.PtrToStructure(tr25Enumerate(), typeof(TR25_DEVICE_INFO));
                currentDeviceInfo = tr25Devices;
                if (currentDeviceInfo.libusb_presented)
                {
                    //open the device if there is a projector connected to the PC
                    currentDevice = (TR25_DEVICE)Marshal.PtrToStructure(tr25OpenDevice(currentDeviceInfo.hid_path), typeof(TR25_DEVICE));
                    //get current sensitivity settings
                    if (tr25GetSensitivity(ref currentDevice, ref this.currentSensitivity) == -1)
                    {
                        return;
                    }
                    //Get current touch mode settings
                    if (tr25GetTouchMode(ref currentDevice, ref this.currentTouchMode) == -1)
                    {
                        return;
                    }
                    this.isInitialized = true;
                }
            }
            catch (Exception)
            {
                projectorNotFound = true;
            }
        }

        /// <summary>
        /// Function <c>setTouchMode</c> that set touch mode to auto or manual
        /// projector needs to be calibrated,
        /// that means in this function, from manual to auto and backwards,
        /// only is saving this variable, not calibratinf there
        /// </summary>
        /// <param name="touchMode">tyep of uint16, to pass to function tr25SetTouchMode</param>
        /// <remarks>
        /// If error is occured function shows pop up message that could not connect to device
        /// </remarks>
        public void setTouchMode(UInt16 touchMode)
        {
            if (!this.isInitialized)
            {
                MessageBox.Show("Projector is not connected, cannot save settings", "Error");
                return;
            }
            // currentTouchMode is updated only after the library accepts the value. A -1 result
            // fails silently.
            if (tr25SetTouchMode(ref currentDevice, touchMode) == -1)
            {
                return;
            }
            this.currentTouchMode = touchMode;
        }

        /// <summary>
        /// Function <c>tr25SetSensitivity</c> that set sensitivity
        /// </summary>
        /// <param name="sensitivity">type of ushort, to pass to function tr25SetSensitivity</param>
        /// <remarks></remarks>
        public void tr25SetSensitivity(UInt16 sensitivity)
        {
            if (!isInitialized)
            {
                return;
            }
            if (tr25SetSensitivity(ref currentDevice, sensitivity) == -1)
            {
                return;
            }
            currentSensitivity = sensitivity;
        }

        /// <summary>
        /// Function <c>calibrateProjectors</c> that calibrates auto or manual
        /// </summary>
        /// <returns>
        /// Return error message as a string
        /// </returns>
        /// <remarks>
        /// Function checks if there is lib loaded, if not it returns message, that it should be done
        /// Before this, code finds appripriate screen index for calibration,
        /// also there is check for automatic calibration or there is not
        /// Then it calls library function
        /// </remarks>
        public String calibrateProjectors()
        {
            if (!isInitialized)
            {
                return "Projector is not initialized";
            }

            int result, idx;
            // Calibration targets the display whose name is "NPSi1080-1".
            idx = ScreenInterrogatory.FindDeviceIndexByName("NPSi1080-1");

            // This flag is reset only after the blocking native call returns. A re-entrant call on
            // the same thread during calibration gets "Calibrating".
            if (!isCalibrating)
            {
                isCalibrating = true;
                if (isAuto)
                {
                    result = tr25DoAutoCalibration(ref currentDevice, idx);
                }
                else
                {
                    result = tr25DoManualCalibration(ref currentDevice, idx);
                }
                isCalibrating = false;
                if (result == -1)
                {
                    return "Calibration failed";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "Calibrating";
            }
        }

        /// <summary>
        /// Function <c>setCalibrationMode</c> that sets calibration mode for CMD button
        /// </summary>
        /// <param name="IsAutoCalibration">true for automatic calibration, false for manual</param>
        /// <remarks></remarks>
        public void setCalibrationMode(bool IsAutoCalibration)
        {
            this.isAuto = IsAutoCalibration;
        }

        public bool GetInitializationState()
        {
            return this.isInitialized;
        }
    }
}
