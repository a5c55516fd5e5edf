namespace SpanHWService.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Microsoft.Win32;
    using SpanHWService.Models;

    /// <summary>
    /// View-model of the main window: switches the screens, shows errors and the driver prompt, and
    /// passes the user's requests on to the span system facade.
    /// </summary>
    public class MainWindowVM : INotifyPropertyChanged
    {
        private const string TOUCH_DRIVER_NAME = "Span Touch Driver";
        private static readonly Version TOUCH_DRIVER_VERSION = new Version(1, 0, 0);
        private const string TOUCH_DRIVER_LINK = "http://span-driver.example";
        private const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private HomeControlVM homeControlVM;
        private ImageAlignmentVM imageAlignmentVM;
        private ImageAlignmentSettingsVM imageAlignmentSettingsVM;
        private TouchAlignmentVM touchAlignmentVM;
        private TouchAlignmentSettingsVM touchAlignmentSettingsVM;
        private CountDownControlVM countDownControlVM;
        private ISpanSystemFacade spanSystemFacade;

        private ServiceState currentState;
        private object _currentViewModel;
        private bool _isMainWindowVisible;
        private string _errorMessage;
        private string _driverUpdateMessage;

        public MainWindowVM(HomeControlVM homeControlVM, ImageAlignmentVM imageAlignmentVM,
            ImageAlignmentSettingsVM imageAlignmentSettingsVM, TouchAlignmentVM touchAlignmentVM,
            TouchAlignmentSettingsVM touchAlignmentSettingsVM, CountDownControlVM countDownControlVM,
            ISpanSystemFacade spanSystemFacade)
        {
            this.homeControlVM = homeControlVM;
            this.imageAlignmentVM = imageAlignmentVM;
            this.imageAlignmentSettingsVM = imageAlignmentSettingsVM;
            this.touchAlignmentVM = touchAlignmentVM;
            this.touchAlignmentSettingsVM = touchAlignmentSettingsVM;
            this.countDownControlVM = countDownControlVM;
            this.spanSystemFacade = spanSystemFacade;
        }

        /// <summary>
        /// The view model of the screen shown; the window's DataTemplates pick the view by its type.
        /// </summary>
        public object CurrentViewModel
        {
            get { return _currentViewModel; }
            set
            {
                _currentViewModel = value;
                NotifyPropertyChanged("CurrentViewModel");
            }
        }

        public bool IsMainWindowVisible
        {
            get { return _isMainWindowVisible; }
            set
            {
                _isMainWindowVisible = value;
                NotifyPropertyChanged("IsMainWindowVisible");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                NotifyPropertyChanged("ErrorMessage");
            }
        }

        public string DriverUpdateMessage
        {
            get { return _driverUpdateMessage; }
            set
            {
                _driverUpdateMessage = value;
                NotifyPropertyChanged("DriverUpdateMessage");
            }
        }

        public ImageAlignmentVM ImageAlignmentVM
        {
            get { return imageAlignmentVM; }
        }

        /// <summary>
        /// The facade's events are subscribed before it is initialized, so the statuses raised
        /// during initialization reach the screens.
        /// </summary>
        public void InitializeVM()
        {
            imageAlignmentVM.InitializeVM();
            imageAlignmentSettingsVM.InitializeVM();

            spanSystemFacade.OnHideShowMainWindow += SpanSystemFacade_OnHideShowMainWindow;
            spanSystemFacade.OnNamEthernetConnectivityChanged += SpanSystemFacade_OnNamEthernetConnectivityChanged;
            spanSystemFacade.OnNamHDMIConnectivityChanged += SpanSystemFacade_OnNamHDMIConnectivityChanged;
            spanSystemFacade.OnSpanFacadeWarpingCompleted += SpanSystemFacade_OnSpanFacadeWarpingCompleted;

            // a non-empty result means the ini file could not be read
            if (spanSystemFacade.Initialize() != "")
            {
                imageAlignmentVM.IsNAMConfigured = false;
            }

            ChangeState(ServiceState.HomeControl);
        }

        private void SpanSystemFacade_OnHideShowMainWindow(object sender, EventArgs e)
        {
            ChangeMainWindowVisibility();
        }

        private void SpanSystemFacade_OnNamEthernetConnectivityChanged(object sender, Controllers.NamEthernetStatusEventArgs e)
        {
            imageAlignmentVM.ConnectionStatus = e.Status;
        }

        private void SpanSystemFacade_OnNamHDMIConnectivityChanged(object sender, Helpers.HDMIConnectivityEventArgs e)
        {
            imageAlignmentVM.IsHDMIConnected = e.IsConnected;
        }

        private void SpanSystemFacade_OnSpanFacadeWarpingCompleted(object sender, EventArgs e)
        {
            if (spanSystemFacade.getExitCode() != 0)
            {
                IsMainWindowVisible = true;
                ShowErrorMessage("Image alignment did not finish successfully. Please run it again.");
            }
        }

        /// <summary>
        /// Shows the screen of the given state. The settings screen is loaded again from the file
        /// each time it is entered, so it shows what is stored.
        /// </summary>
        public void ChangeState(ServiceState state)
        {
            switch (state)
            {
                case ServiceState.HomeControl:
                    CurrentViewModel = homeControlVM;
                    break;
                case ServiceState.ImageAlignment:
                    CurrentViewModel = imageAlignmentVM;
                    break;
                case ServiceState.ImageAlignmentSettings:
                    imageAlignmentSettingsVM.InitializeVM();
                    CurrentViewModel = imageAlignmentSettingsVM;
                    break;
                case ServiceState.TouchAlignment:
                    CurrentViewModel = touchAlignmentVM;
                    break;
                case ServiceState.TouchAlignmentSettings:
                    CurrentViewModel = touchAlignmentSettingsVM;
                    break;
                case ServiceState.CountDown:
                    CurrentViewModel = countDownControlVM;
                    break;
            }
            currentState = state;
        }

        /// <summary>
        /// A settings screen goes back to its screen, and that screen to home; home and the
        /// countdown stay where they are.
        /// </summary>
        public void OnBackButton()
        {
            switch (currentState)
            {
                case ServiceState.ImageAlignmentSettings:
                    ChangeState(ServiceState.ImageAlignment);
                    break;
                case ServiceState.TouchAlignmentSettings:
                    ChangeState(ServiceState.TouchAlignment);
                    break;
                case ServiceState.ImageAlignment:
                case ServiceState.TouchAlignment:
                    ChangeState(ServiceState.HomeControl);
                    break;
            }
        }

        public void ChangeMainWindowVisibility()
        {
            IsMainWindowVisible = !IsMainWindowVisible;
        }

        public void ShowErrorMessage(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public void OnOKClick()
        {
            ErrorMessage = "";
        }

        /// <summary>
        /// The window is hidden while ImageAlign runs; a start error is shown instead.
        /// </summary>
        public void StartWarping()
        {
            string result = spanSystemFacade.WarpScreen();
            if (result != "")
            {
                ShowErrorMessage(result);
            }
            else
            {
                IsMainWindowVisible = false;
            }
        }

        /// <summary>
        /// Saves the settings screen's values. The sensitivity is kept from the stored file; a
        /// refused configuration puts the octets and resolution back as they were loaded.
        /// </summary>
        public void SetImageAlignmentSettings()
        {
            NamConfig previousSettings = spanSystemFacade.GetPreviousSettings();
            string sensitivity = previousSettings.Error == "" ? previousSettings.Sensitivity : "8.0";

            NamConfig config;
            if (imageAlignmentSettingsVM.IsDualSystem)
            {
                // the left octet is the one of the channel placed on the left, channel A unless B is
                bool isChannelBLeft = imageAlignmentSettingsVM.ChannelBPosition == "Left";
                string leftOctet = isChannelBLeft ? imageAlignmentSettingsVM.IP2Octet4 : imageAlignmentSettingsVM.IP1Octet4;
                string rightOctet = isChannelBLeft ? imageAlignmentSettingsVM.IP1Octet4 : imageAlignmentSettingsVM.IP2Octet4;
                config = new NamConfig(imageAlignmentSettingsVM.SelectedResolution, imageAlignmentSettingsVM.SelectedSleepTimer,
                    sensitivity, "Dual", "", "", "Left", leftOctet, "Right", rightOctet, "");
            }
            else
            {
                config = new NamConfig(imageAlignmentSettingsVM.SelectedResolution, imageAlignmentSettingsVM.SelectedSleepTimer,
                    sensitivity, "Single", "", imageAlignmentSettingsVM.IP1Octet4, "", "", "", "", "");
            }

            string result = spanSystemFacade.SetImageAlignmentSettings(config);
            if (result == "")
            {
                imageAlignmentVM.IsNAMConfigured = true;
            }
            else
            {
                ShowErrorMessage(result);
                imageAlignmentVM.IsNAMConfigured = false;
                imageAlignmentSettingsVM.resetOctets();
                imageAlignmentSettingsVM.resetResolution();
            }
        }

        /// <summary>
        /// Counts down for three seconds, then calibrates and shows the touch calibration screen.
        /// </summary>
        public async Task StartCalibration(bool isAutomatic)
        {
            countDownControlVM.IsCountDownControlVisible = true;
            ChangeState(ServiceState.CountDown);

            await Task.Delay(TimeSpan.FromSeconds(3));

            countDownControlVM.IsCountDownControlVisible = false;
            string result = spanSystemFacade.CalibrateProjector(isAutomatic);
            ChangeState(ServiceState.TouchAlignment);
            if (result != "")
            {
                ShowErrorMessage(result);
            }
        }

        /// <summary>
        /// Looks the touch driver up among the installed programs of both registry views; an absent
        /// driver gives an empty summary of version 0.0. A version below the one needed asks the
        /// user to update.
        /// </summary>
        public DriverSummary getTouchDriver()
        {
            DriverSummary driver = FindInstalledDriver(RegistryView.Registry64) ?? FindInstalledDriver(RegistryView.Registry32) ?? new DriverSummary();
            if (driver.DisplayVersion < TOUCH_DRIVER_VERSION)
            {
                DriverUpdateMessage = "The touch driver must be updated to version " + TOUCH_DRIVER_VERSION + " or later. Click Update to download it.";
            }
            return driver;
        }

        private DriverSummary FindInstalledDriver(RegistryView registryView)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            using (RegistryKey uninstallKey = baseKey.OpenSubKey(UNINSTALL_KEY))
            {
                if (uninstallKey == null)
                    return null;

                foreach (string programName in uninstallKey.GetSubKeyNames())
                {
                    using (RegistryKey programKey = uninstallKey.OpenSubKey(programName))
                    {
                        if (programKey != null && (programKey.GetValue("DisplayName") as string) == TOUCH_DRIVER_NAME)
                        {
                            Version displayVersion;
                            Version.TryParse(programKey.GetValue("DisplayVersion") as string, out displayVersion);
                            return new DriverSummary(TOUCH_DRIVER_NAME, displayVersion ?? new Version(), programKey.GetValue("InstallLocation") as string);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The touch screen is reached only with the touch device plugged in and a current driver.
        /// </summary>
        public bool ValidateDriver()
        {
            if (!spanSystemFacade.IsUSBConnected())
            {
                ShowErrorMessage("The touch device was not found. Please check that its USB cable is plugged in.");
                return false;
            }
            return getTouchDriver().DisplayVersion >= TOUCH_DRIVER_VERSION;
        }

        public void UpdateDriver()
        {
            // Process.Start with a URL opens it in the default browser
            Process.Start(TOUCH_DRIVER_LINK);
            DriverUpdateMessage = "";
        }

        public void CancelDriverUpdate()
        {
            DriverUpdateMessage = "";
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
