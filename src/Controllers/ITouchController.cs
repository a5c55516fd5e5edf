/*
 * Declares one query that answers whether a USB connection is present.
 */
namespace SpanHWService.Controllers
{
    public interface ITouchController
    {
        bool IsUsbConnected();
    }
}
