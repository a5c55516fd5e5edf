/*
 * Reports whether the injected USB checker finds at least one matching connected device.
 */
namespace SpanHWService.Controllers
{
    public class TouchController: ITouchController
    {
        private Helpers.IUSBConnectivityChecker _usbConnectivityChecker;

        public TouchController(Helpers.IUSBConnectivityChecker usbChecker)
        {
            _usbConnectivityChecker = usbChecker;
        }
      
        public bool IsUsbConnected()
        {
            bool result = false;
            // Any nonzero count from the checker reads as connected, and zero as not.
            if(_usbConnectivityChecker.GetConnectedDevices() != 0)
            {
                result = true;
            }
            return result;
        }
    }
}
