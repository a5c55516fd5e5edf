/*
 * Checks that WarpScreen reports start failures of the image alignment launcher as an error
 * message and leaves the facade in the InActive state. The launcher is either missing or exits at
 * once.
 */
using System;
using System.IO;
using Xunit;

namespace SpanHWService.Tests
{
    public class ImageAlignmentTests
    {
        [Fact]
        public void MissingLauncherIsAStartErrorThatReleasesTheState()
        {
            using (SpanSystem system = new SpanSystem())
            {
                // The fresh folder has no LaunchImageAlign, so the call fails. Getting the same
                // message a second time shows the first failure did not leave the state changed.
                string first = system.Facade.WarpScreen();

                Assert.NotEqual("", first);
                Assert.Equal(first, system.Facade.WarpScreen());
            }
        }

        [Fact]
        public void LauncherThatStartsNoImageAlignIsAStartError()
        {
            using (SpanSystem system = new SpanSystem())
            {
                string launcher = Path.Combine(system.Folder, "LaunchImageAlign");
                // A launcher that exits at once with status 0 starts no image alignment, and this
                // must still count as a failure.
                File.WriteAllText(launcher, "#!/bin/sh\nexit 0\n");
                System.Diagnostics.Process.Start("chmod", "+x " + launcher).WaitForExit();
                // Mono looks for a shell-executed file on the PATH, not in the working directory
                string path = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", system.Folder + ":" + path);

                Assert.Equal("Image alignment did not start. Please try again.", system.Facade.WarpScreen());
                Assert.Equal(SpanSystemFacade.TuzoState.InActive, system.Facade.GetState());
                // Restores PATH so the later tests, which run one at a time, search the usual
                // directories.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
