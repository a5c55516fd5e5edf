/*
 * Holds a display name, version and install location as one settable record. The parameterless
 * constructor fills in empty strings and a zero Version, so no property starts out null.
 */
using System;

namespace SpanHWService.ViewModels
{
    public class DriverSummary
    {
        public DriverSummary()
        {
            DisplayName = "";
            DisplayVersion = new Version();
            InstallLocation = "";
        }

        public DriverSummary(string displayName, Version displayVersion, string installLocation)
        {
            DisplayName = displayName;
            DisplayVersion = displayVersion;
            InstallLocation = installLocation;
        }
        public string DisplayName { get; set; }
        public Version DisplayVersion { get; set; }
        public string InstallLocation { get; set; }
    }
}
