/*
 * Writes an ini through the SpanSystem helper, subscribes to the warping controller's connectivity
 * events, initializes, then waits until a Connected status arrives before checking the sequence.
 * One test drives NamChecker directly with a host name that cannot resolve.
 */
using System.Collections.Generic;
using System.Linq;
using SpanHWService.Helpers;
using Xunit;

namespace SpanHWService.Tests
{
    public class ConnectivityTests
    {
        [Fact]
        public void SingleUnitGoesFromUnknownToConnectedAndTheVideoCableIsNotConnected()
        {
            using (SpanSystem system = new SpanSystem())
            {
                // Points the single unit at the loopback address so its connectivity check can
                // succeed locally.
                system.WriteIni("19201080", "15", "8.0", "Single", "0,0", "127.0.0.1", "", "", "", "");
                List<NamConnectionStatus> statuses = new List<NamConnectionStatus>();
                List<bool> cable = new List<bool>();
                // Status events can arrive on another thread; the predicate below takes the same
                // lock before reading.
                system.WarpingController.OnNamEthernetConnectivityChanged += (sender, e) => { lock (statuses) statuses.Add(e.Status); };
                system.WarpingController.OnNamHDMIConnectivityChanged += (sender, e) => cable.Add(e.IsConnected);

                // An empty result is the controller's success value.
                Assert.Equal("", system.WarpingController.Initialize());
                // Blocks until the predicate holds.
                SpanSystem.PumpUntil(() => { lock (statuses) return statuses.Contains(NamConnectionStatus.Connected); });

                // Checks that statuses start at Unknown and end at Connected.
                Assert.Equal(NamConnectionStatus.Unknown, statuses.First());
                Assert.Equal(NamConnectionStatus.Connected, statuses.Last());
                // The video cable reports exactly one event, and it is not connected.
                Assert.Equal(new[] { false }, cable);
            }
        }

        [Fact]
        public void UnitWhosePingThrowsStaysUnknown()
        {
            NamChecker namChecker = new NamChecker();
            // A name under .invalid never resolves, so each ping throws.
            namChecker.Initialize("no-such-unit.invalid");

            // one tick of the 5 s ping timer
            SpanSystem.PumpUntil(() => false, 6);

            // A throwing ping leaves the status at Unknown rather than moving it on.
            Assert.Equal(NamConnectionStatus.Unknown, namChecker.GetNamStatus());
        }

        [Fact]
        public void DualUnitsReachConnected()
        {
            using (SpanSystem system = new SpanSystem())
            {
                // Each unit gets its own loopback address.
                system.WriteIni("19201080", "15", "8.0", "Dual", "0,0", "127.0.0.1", "1920,0", "127.0.0.2");
                List<NamConnectionStatus> statuses = new List<NamConnectionStatus>();
                system.WarpingController.OnNamEthernetConnectivityChanged += (sender, e) => { lock (statuses) statuses.Add(e.Status); };

                Assert.Equal("", system.WarpingController.Initialize());
                SpanSystem.PumpUntil(() => { lock (statuses) return statuses.Contains(NamConnectionStatus.Connected); });

                // Only the final status is checked here, not the first.
                Assert.Equal(NamConnectionStatus.Connected, statuses.Last());
            }
        }
    }
}
