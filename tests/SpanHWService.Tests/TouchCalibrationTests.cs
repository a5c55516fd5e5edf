/*
 * Checks that CalibrateProjector(true) returns "Projector was not found" when no projector is
 * present.
 */
using Xunit;

namespace SpanHWService.Tests
{
    public class TouchCalibrationTests
    {
        [Fact]
        public void CalibrationWithoutProjectorIsRefused()
        {
            using (SpanSystem system = new SpanSystem())
            {
                Assert.Equal("Projector was not found", system.Facade.CalibrateProjector(true));
            }
        }
    }
}
