/*
 * Declares projector operations: setup, calibration that reports back through a returned string,
 * touch mode and tr25 sensitivity settings, calibration mode selection, and an
 * initialization-state query.
 */
using SpanHWService.Models;

namespace SpanHWService.Controllers
{
    public interface IProjectorController
    {
        void initializeProjectors();
        string calibrateProjectors();
        void setTouchMode(ushort TouchMode);
        void tr25SetSensitivity(ushort sensitivity);
        void setCalibrationMode(bool IsAutoCalibration);
        bool GetInitializationState();
    }
}
