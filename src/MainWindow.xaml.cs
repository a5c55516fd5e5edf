using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;

using SpanHWService.ViewModels;
using SpanHWService.Controllers;
using SpanHWService.Helpers;
using Bugsnag.Clients;
using System.Reflection;

namespace SpanHWService
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // viewmodels for each View
        MainWindowVM VM;
        HomeControlVM homeControlVM;

        ImageAlignmentVM imageAlignmentVM;
        ImageAlignmentSettingsVM imageAlignmentSettingsVM;

        TouchAlignmentVM touchAlignmentVM;
        CountDownControlVM countDownVM;
        
        // mutex for checking if instance of setup center is runing
        Mutex mutex;

        // span system facade ref
        ISpanSystemFacade spanSystemFacade;


        public MainWindow()
        {
            // setup main window
            InitializeComponent();

            //define mutex name
            string mName = "4AED4F18-2CFF-421C-9C89-A5DBD13371DD";
            bool result;
            // The named mutex is shared by every process using the same name. result is false when
            // another instance already holds it, so this name must stay unchanged.
            mutex = new Mutex(true, mName, out result);

            // if there was another instance of this app running, shut the current instance down
            if (!result)
            {
                mutex = null;
                Icon = null;
                Close();
                return;
            }


            // get install location from reg
            string installationLocation = (string)Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Span Hardware Center", "InstallDir", "Error");

            // create instances of all dependencies to be injected into the ViewModels
            IImageAlignProcess imageAlignProcess = new ImageAlignProcess(installationLocation + "ImageAlign");
            // Paths are built by plain concatenation, so InstallDir must end with a backslash. For
            // example "C:\Span\" gives "C:\Span\ImageAlign\ImageAlign.ini". If the value is
            // missing, the default "Error" becomes the prefix.
            INamConfigEditor namConfigEditor = new NamConfigEditor(installationLocation + "ImageAlign\\ImageAlign.ini");
            USBConnectivityChecker connectivityChecker = new USBConnectivityChecker();

            // _view_ model instances for every user control
            homeControlVM = new HomeControlVM();
            imageAlignmentVM = new ImageAlignmentVM();
            imageAlignmentSettingsVM = new ImageAlignmentSettingsVM(namConfigEditor);
            touchAlignmentVM = new TouchAlignmentVM();
            countDownVM = new CountDownControlVM();

            // injection controllers into span system facade
            IProjectorController projectorController = new ProjectorController();
            // The same config editor instance is shared by the settings VM and the warping
            // controller, so both see the same ini data.
            IWarpingController warpingController = new WarpingController(namConfigEditor, imageAlignProcess);
            INutuController nutuController = new NutuController();
            ISpanCanvasController spanController = new SpanCanvasController();
            ISpanServerController spanServerController = new SpanServerController();
            ITouchController touchController = new TouchController(connectivityChecker);

            spanSystemFacade = new SpanSystemFacade(spanController, projectorController, spanServerController,
                warpingController, touchController, nutuController);

            // main window VM instance with injected _view_ model instances for the switch
            VM = new MainWindowVM(homeControlVM, imageAlignmentVM, imageAlignmentSettingsVM, touchAlignmentVM, null, countDownVM, spanSystemFacade);
            VM.InitializeVM();

            // sets data context of main window to be it's main VM
            DataContext = VM;

            // set Boolvalue to false so main window wouldn't appear on start up
            VM.IsMainWindowVisible = false;

            // do a system check for the required driver for touch
            VM.getTouchDriver();

            // add all event handlers to respective _views_
            ((App)Application.Current).OnNotifyIconClick += MainWindow_OnNotifyIconClick;
            ((App)Application.Current).OnNotifyIconExit += OnExitClick;
            ((App)Application.Current).OnImageAlignmentClick += ImageAlignmentControl_OnImageAlignmentClicked;
            ((App)Application.Current).OnAutomaticCalibrationClick += TouchAlignmentControl_OnAutomaticCalibration;
            ((App)Application.Current).OnManualCalibrationClick += TouchAlignmentControl_OnManualCalibration;

            // Bugsnag is started only at the end of the constructor, so anything thrown above is
            // not reported through it.
            InitializeBugSnag();
        }

        private void InitializeBugSnag()
        {
            // Reports are sent only when ReleaseStage is one of NotifyReleaseStages. A stage
            // outside the list turns notifications off.
            WPFClient.Config.ReleaseStage = "Production";
            WPFClient.Config.NotifyReleaseStages = new string[] {"Development", "Production", "Beta"};
            WPFClient.Config.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            WPFClient.Start();
        }
        private void OnExitClick(object sender, EventArgs e)
        {
            // closes app if menu->exit has been clicked
            Close();
        }


        //main functionality of App - for toggling main window on and off - basically the main switch for showing/hiding the entire window
        private void MainWindow_OnNotifyIconClick(object sender, EventArgs e)
        {
            // calls all the follwong methods to allow for window toggle from off to on
            CenterOnPrimaryScreen();
            // Setting Topmost to true and then false brings the window in front of other apps
            // without leaving it always on top.
            this.Activate();
            Topmost = true;
            Topmost = false;
            Focus();
            // Visibility is toggled last, after positioning, so the window appears already
            // centred.
            VM.ChangeMainWindowVisibility();
        }

        // this method just sets the position of the main window
        private void CenterOnPrimaryScreen()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            // For example, a 1920x1080 primary screen and an 800x600 window give Left 560 and Top
            // 240.
            Left = screenWidth / 2 - Width / 2;
            Top = screenHeight / 2 - Height / 2;
        }

        // event handler for back button
        private void OnBackButtonClick(object sender, RoutedEventArgs e)
        {
            // Holding Scroll Lock while clicking Back sends a test report at warning severity.
            // Back navigation still happens either way.
            if (Keyboard.IsKeyDown(Key.Scroll))
            {
                Bugsnag.Clients.WPFClient.Notify(
                            new Exception("Simulated exception"),
                            Bugsnag.Severity.Warning
                    );
            }
            VM.OnBackButton();
        }


        // event handlers called in main window below should just pass the functionality to the
        // main window VM and change the state
        // if any deeper logic is required put that logic in the respective VM and not the main window !

        private void HomeControl_OnImageAlignClick(object sender, EventArgs e)
        {
            VM.ChangeState(ServiceState.ImageAlignment);
        }

        private void HomeControl_OnTouchAlignClick(object sender, EventArgs e)
        {
            // validates the HDMI driver via method in main window VM
            if (VM.ValidateDriver())
            {
                // The touch alignment screen is reached only when driver validation passes;
                // otherwise the state stays as it is.
                VM.ChangeState(ServiceState.TouchAlignment);
            }

        }

        private void ImageAlignmentControl_OnImageAlignmentClicked(object sender, EventArgs e)
        {
            // This handler also serves the tray menu item, so it activates the window first.
            Activate();
            // Warping starts only when the connection status is Connected and both the HDMI and NAM
            // flags are true. Otherwise the window is shown so the error can be read.
            if (VM.ImageAlignmentVM.ConnectionStatus == NamConnectionStatus.Connected && VM.ImageAlignmentVM.IsHDMIConnected && VM.ImageAlignmentVM.IsNAMConfigured)
            {
                VM.StartWarping();
            }
            else
            {
                var errorText = @"Could not start image alignment. ";
                errorText += "Please open the setup center to fix the configuration.";

                VM.IsMainWindowVisible = true;
                VM.ShowErrorMessage(errorText);
            }
        }

        private void ImageAlignmentControl_OnImageAlignmentSettingsClicked(object sender, EventArgs e)
        {
            VM.ChangeState(ServiceState.ImageAlignmentSettings);
        }

        private void TouchAlignmentControl_OnTouchSettingsClick(object sender, EventArgs e)
        {
            VM.ChangeState(ServiceState.TouchAlignment);
        }


        private void ImAlSettingsControl_OnImageAlignOK(object sender, EventArgs e)
        {
            // Settings are applied before switching back, so the alignment view reflects them.
            VM.SetImageAlignmentSettings();
            VM.ChangeState(ServiceState.ImageAlignment);
        }
        void ImAlSettingsControl_OnImageAlignCANCEL(object sender, EventArgs e)
        {
            VM.ChangeState(ServiceState.ImageAlignment);
        }

        private void TouchCalibrationControl_OnTouchSettingsOK(object sender, EventArgs e)
        {
            VM.ChangeState(ServiceState.TouchAlignment);
        }

        private async void TouchAlignmentControl_OnAutomaticCalibration(object sender, EventArgs e)
        {
            // The window is made visible before the await, so the calibration view shows while it
            // runs.
            VM.IsMainWindowVisible = true;
            await VM.StartCalibration(true);
        }


        private async void TouchAlignmentControl_OnManualCalibration(object sender, EventArgs e)
        {
            VM.IsMainWindowVisible = true;
            await VM.StartCalibration(false);
        }

        void TouchCalibrationControl_OnTouchSettingsCancel(object sender, EventArgs e)
        {
            VM.ChangeState(ServiceState.TouchAlignment);
        }

        // close button current _other_ useful callback, hides the main window
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            // Returning to home before hiding means the next open starts on the home view.
            VM.ChangeState(ServiceState.HomeControl);
            VM.ChangeMainWindowVisibility();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            VM.OnOKClick();
        }


        private void OnUpdateDriverClick(object sender, RoutedEventArgs e)
        {
            VM.UpdateDriver();
        }

        private void OnUpdateCancelClick(object sender, RoutedEventArgs e)
        {
            VM.CancelDriverUpdate();
        }
    }
}
