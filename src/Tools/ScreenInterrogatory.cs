/*
 * Asks user32 how many active display paths and modes there are and allocates arrays of those
 * sizes. It then fills them with QueryDisplayConfig and, for each returned path, asks
 * DisplayConfigGetDeviceInfo for that target's name. The private structs exist only to match the
 * native layouts those calls read and write. FindDeviceIndexByName runs the whole query again on
 * every call, so its index reflects the displays at that moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SpanHWService.Tools
{
    /// <summary>
    /// Reads the friendly (EDID) names of the active monitors from user32's display configuration.
    /// Errors are not caught here: a failing call throws to the caller.
    /// </summary>
    public static class ScreenInterrogatory
    {
        /// <summary>
        /// Each of the three user32 calls returns this on success; any other value becomes the
        /// Win32Exception's error code.
        /// </summary>
        private const int ERROR_SUCCESS = 0;
        /// <summary>
        /// The same flag goes to both calls so the counts from the first fit the arrays handed to
        /// the second.
        /// </summary>
        private const uint QDC_ONLY_ACTIVE_PATHS = 0x00000002;
        /// <summary>
        /// Selects the target name query; DisplayConfigGetDeviceInfo reads it from header.type.
        /// </summary>
        private const uint DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME = 2;

        /// <summary>
        /// These sequential structs must keep the native field order and sizes, because the arrays
        /// are marshalled element by element and one shifted field would misplace every later one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LUID
        {
            public uint LowPart;
            public int HighPart;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DISPLAYCONFIG_PATH_SOURCE_INFO
        {
            public LUID adapterId;
            public uint id;
            public uint modeInfoIdx;
            public uint statusFlags;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DISPLAYCONFIG_RATIONAL
        {
            public uint Numerator;
            public uint Denominator;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DISPLAYCONFIG_PATH_TARGET_INFO
        {
            public LUID adapterId;
            public uint id;
            public uint modeInfoIdx;
            public uint outputTechnology;
            public uint rotation;
            public uint scaling;
            public DISPLAYCONFIG_RATIONAL refreshRate;
            public uint scanLineOrdering;
            public int targetAvailable;
            public uint statusFlags;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DISPLAYCONFIG_PATH_INFO
        {
            public DISPLAYCONFIG_PATH_SOURCE_INFO sourceInfo;
            public DISPLAYCONFIG_PATH_TARGET_INFO targetInfo;
            public uint flags;
        }

        /// <summary>
        /// Only the size matters here: the mode union after the header is never read.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 64)]
        private struct DISPLAYCONFIG_MODE_INFO
        {
            [FieldOffset(0)]
            public uint infoType;
            [FieldOffset(4)]
            public uint id;
            [FieldOffset(8)]
            public LUID adapterId;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DISPLAYCONFIG_DEVICE_INFO_HEADER
        {
            public uint type;
            public uint size;
            public LUID adapterId;
            public uint id;
        }

        /// <summary>
        /// Unicode makes the ByValTStr fields wide character arrays, so 64 and 128 count
        /// characters, not bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DISPLAYCONFIG_TARGET_DEVICE_NAME
        {
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            public uint flags;
            public uint outputTechnology;
            public ushort edidManufactureId;
            public ushort edidProductCodeId;
            public uint connectorInstance;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string monitorFriendlyDeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string monitorDevicePath;
        }

        [DllImport("user32.dll")]
        private static extern int GetDisplayConfigBufferSizes(uint flags, out uint numPathArrayElements, out uint numModeInfoArrayElements);

        /// <summary>
        /// [Out] makes the marshaller copy the filled arrays back. The ref counts return how many
        /// elements were actually written.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int QueryDisplayConfig(uint flags, ref uint numPathArrayElements, [Out] DISPLAYCONFIG_PATH_INFO[] pathArray,
            ref uint numModeInfoArrayElements, [Out] DISPLAYCONFIG_MODE_INFO[] modeInfoArray, IntPtr currentTopologyId);

        [DllImport("user32.dll")]
        private static extern int DisplayConfigGetDeviceInfo(ref DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName);

        /// <summary>
        /// Returns one friendly name for each active monitor, in the order of the display paths.
        /// </summary>
        public static IEnumerable<string> GetAllMonitorsFriendlyNames()
        {
            uint pathCount, modeCount;
            // Only counts come back here; no path data yet.
            int error = GetDisplayConfigBufferSizes(QDC_ONLY_ACTIVE_PATHS, out pathCount, out modeCount);
            if (error != ERROR_SUCCESS)
                throw new Win32Exception(error);

            DISPLAYCONFIG_PATH_INFO[] paths = new DISPLAYCONFIG_PATH_INFO[pathCount];
            DISPLAYCONFIG_MODE_INFO[] modes = new DISPLAYCONFIG_MODE_INFO[modeCount];
            // Can still fail if the displays change after the size query; any non-zero result
            // throws below.
            error = QueryDisplayConfig(QDC_ONLY_ACTIVE_PATHS, ref pathCount, paths, ref modeCount, modes, IntPtr.Zero);
            if (error != ERROR_SUCCESS)
                throw new Win32Exception(error);

            List<string> names = new List<string>();
            // Uses the count QueryDisplayConfig returned, not the allocated array length.
            for (int i = 0; i < pathCount; i++)
            {
                DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME();
                deviceName.header.type = DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME;
                // The marshalled size is 20 header bytes plus 16 bytes of flags and ids, plus 64
                // and 128 wide characters (128 and 256 bytes): 420 bytes in all.
                deviceName.header.size = (uint)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME));
                // The target's adapter and id name the monitor; the source ids would name the
                // source instead.
                deviceName.header.adapterId = paths[i].targetInfo.adapterId;
                deviceName.header.id = paths[i].targetInfo.id;
                error = DisplayConfigGetDeviceInfo(ref deviceName);
                if (error != ERROR_SUCCESS)
                    throw new Win32Exception(error);
                names.Add(deviceName.monitorFriendlyDeviceName);
            }
            // All names are resolved before returning, so a failure on any path throws and no
            // partial list is returned.
            return names;
        }

        /// <summary>
        /// Index of the monitor with exactly this friendly name, in the order above; -1 when none.
        /// </summary>
        public static int FindDeviceIndexByName(string friendlyName)
        {
            // IndexOf returns the first match, so two monitors with the same name both resolve to
            // the lower index.
            return new List<string>(GetAllMonitorsFriendlyNames()).IndexOf(friendlyName);
        }
    }
}
