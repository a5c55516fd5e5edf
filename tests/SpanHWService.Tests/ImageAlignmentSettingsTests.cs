/*
 * Checks that image-alignment settings saved through the facade are read back and shown by
 * ImageAlignmentSettingsVM, and that refused or unreadable settings are handled. Each test builds
 * a fresh SpanSystem over its own temporary ini file. Settings are saved with
 * Facade.SetImageAlignmentSettings and read back with GetPreviousSettings. The view model loads
 * them through the same NamConfigEditor when InitializeVM is called. An empty string from the
 * setter means the settings were accepted, and any other string is the refusal message.
 */
using System.IO;
using SpanHWService.Models;
using SpanHWService.ViewModels;
using Xunit;

namespace SpanHWService.Tests
{
    public class ImageAlignmentSettingsTests
    {
        /// <summary>
        /// Builds a single-system config where only the single address octet varies and the
        /// dual-system address and channel fields stay empty.
        /// </summary>
        private static NamConfig SingleSystem(string octet)
        {
            return new NamConfig("1920 x 1080", "30", "8.0", "Single", "", octet, "", "", "", "", "");
        }

        [Fact]
        public void SavedSingleSystemIsReadBackAndShown()
        {
            using (SpanSystem system = new SpanSystem())
            {
                Assert.Equal("", system.Facade.SetImageAlignmentSettings(SingleSystem("21")));

                // Error is empty because the file was read back cleanly, and SingleIPAddress holds
                // just the octet that was given, here 21.
                NamConfig stored = system.Facade.GetPreviousSettings();
                Assert.Equal(new[] { "", "1920 x 1080", "30", "Single", "21" },
                    new[] { stored.Error, stored.Resolution, stored.SleepTimer, stored.SystemType, stored.SingleIPAddress });

                // The view model reads through the facade's NamConfigEditor, so it sees the file
                // that was just written.
                ImageAlignmentSettingsVM settings = new ImageAlignmentSettingsVM(system.NamConfigEditor);
                settings.InitializeVM();
                Assert.True(settings.IsSingleSystem);
                Assert.Equal(new[] { "1920 x 1080", "30", "21" }, new[] { settings.SelectedResolution, settings.SelectedSleepTimer, settings.IP1Octet4 });
            }
        }

        [Fact]
        public void RefusedSettingsKeepTheFileAndUnreadableFilesFallBackToDefaults()
        {
            using (SpanSystem system = new SpanSystem())
            {
                // A valid file is saved first so the later refusals can be shown to leave it
                // unchanged.
                Assert.Equal("", system.Facade.SetImageAlignmentSettings(SingleSystem("21")));

                // one screen under Xvfb: a dual system does not match the hardware
                NamConfig dual = new NamConfig("1920 x 1080", "30", "8.0", "Dual", "", "", "Left", "21", "Right", "22", "");
                Assert.StartsWith("Your hardware setup does not match", system.Facade.SetImageAlignmentSettings(dual));

                // A non-numeric octet is refused, and so is a resolution written without the " x "
                // separator.
                Assert.EndsWith("Changes were not applied", system.Facade.SetImageAlignmentSettings(SingleSystem("x")));
                NamConfig noSeparator = new NamConfig("1920x1080", "30", "8.0", "Single", "", "22", "", "", "", "", "");
                Assert.NotEqual("", system.Facade.SetImageAlignmentSettings(noSeparator));
                // After three refusals the stored octet is still the 21 saved at the start.
                Assert.Equal("21", system.Facade.GetPreviousSettings().SingleIPAddress);

                ImageAlignmentSettingsVM settings = new ImageAlignmentSettingsVM(system.NamConfigEditor);
                // Writes an ini with values that GetPreviousSettings cannot accept, so it reports
                // an error.
                system.WriteIni("19201080", "15", "8.0", "Triple", "0,0", "127.0.0.1");
                Assert.NotEqual("", system.Facade.GetPreviousSettings().Error);
                // Given that error, InitializeVM ignores the file and shows a dual system at 1920
                // x 720 with octets 11 and 12.
                settings.InitializeVM();
                Assert.True(settings.IsDualSystem);
                Assert.Equal(new[] { "1920 x 720", "11", "12" }, new[] { settings.SelectedResolution, settings.IP1Octet4, settings.IP2Octet4 });

                // With no file at all the read also fails, and InitializeVM replaces the edited
                // octet 21 with 11.
                File.Delete(system.IniPath);
                Assert.NotEqual("", system.Facade.GetPreviousSettings().Error);
                settings.IP1Octet4 = "21";
                settings.InitializeVM();
                Assert.Equal("11", settings.IP1Octet4);
            }
        }

        [Fact]
        public void ChannelsStayOnOppositeSides()
        {
            // A null editor is enough here because SetChannelPosition is used without
            // InitializeVM. Moving either channel to Right moves the other one to Left.
            ImageAlignmentSettingsVM settings = new ImageAlignmentSettingsVM(null);
            settings.SetChannelPosition("ChannelA", "Right");
            Assert.Equal("Left", settings.ChannelBPosition);
            settings.SetChannelPosition("ChannelB", "Right");
            Assert.Equal("Left", settings.ChannelAPosition);
        }
    }
}
