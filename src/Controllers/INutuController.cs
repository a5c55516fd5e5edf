/*
 * Declares a Nutu controller: one initialization call, plus events raised when USB data is
 * received or transmitted.
 */
using SpanHWService.Models;

namespace SpanHWService.Controllers
{
    public interface INutuController
    {
        void InitializeNutuController();
        event NutuController.NutuUsbDataReceived OnUsbDataReceived;
        event NutuController.NutuUsbDataTransmitted OnUsbDataTransmitted;
    }
}
