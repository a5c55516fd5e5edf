using System;
using System.Linq;
using System.Windows;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Resources;
using System.IO;
using Microsoft.Win32;
using System.Reflection;

namespace SpanHWService
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        // The main Window
        MainWindow mainWindow;
        // collection of menu items for the Context menu
        private MenuItem[] menuItems;
        // system tray icon
        private NotifyIcon sysIcon;
    
        // Delegate declaration.  
        
        public delegate void NotifyIconClick(object sender, EventArgs e);  
  
        // Event declaration.  
        public event NotifyIconClick OnNotifyIconClick;

        // Delegate declaration for exit event raising.  
        public delegate void NotifyIconExit(object sender, EventArgs e);

        // Event declaration for app exit
        public event NotifyIconExit OnNotifyIconExit;

        //automatic Calibration delegate with handler
        public delegate void AutomaticCalibration(object sender, EventArgs e);
        /// <summary>
        /// These three events are raised by the tray menu items below. MainWindow subscribes to
        /// them, so the tray can drive calibration and alignment while the window is hidden.
        /// </summary>
        public event AutomaticCalibration OnAutomaticCalibrationClick;

        //manual Calibration delegate with handler
        public delegate void ManualCalibration(object sender, EventArgs e);
        public event ManualCalibration OnManualCalibrationClick;

        //image Alignment delegate with handler
        public delegate void ImageAlignment(object sender, EventArgs e);
        public event ImageAlignment OnImageAlignmentClick;

        // registers the sys tray, creates main panel
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // creating context menu for the sys tray
            MenuItem exit = new MenuItem("Exit");
            exit.Click += OnExitClick;
            MenuItem showSettignsItem = new MenuItem("Span Setup Center Settings");
            showSettignsItem.Click += OnShowSettignsItemClick;
            MenuItem imageAlignmentItem = new MenuItem("Image Alignment");
            imageAlignmentItem.Click += OnImageAlignmentItemClick;
            MenuItem manualCalibrationItem = new MenuItem("Manual Calibration");
            manualCalibrationItem.Click += OnManualCalibrationItemClick;
            MenuItem automaticCalibrationItem = new MenuItem("Automatic Calibration");
            automaticCalibrationItem.Click += OnAutoCalibrationItemClick;
            // The array order sets the tray menu order from top to bottom, with Exit kept last.
            menuItems = new MenuItem[] { automaticCalibrationItem, manualCalibrationItem, imageAlignmentItem, showSettignsItem, exit };

            //add exe to Run registry
            try
            {
                // Writing the entry assembly path under the per-user Run key makes Windows start
                // this exe at logon. Rewriting it on every start keeps the stored path current.
                // Any failure is caught, so startup goes on without autostart.
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                rk.SetValue("SpanHWService", Assembly.GetEntryAssembly().Location);
            }
            catch(Exception exc)
            {
                Console.WriteLine("blah");
            }
            //overwrite di HKCU\Software\Microsoft\Windows\CurrentVersion\Run with current path

            // creating icon for sys tray from .ico file
            StreamResourceInfo iconStream = GetResourceStream(new Uri("..\\Media\\SpanHWService.ico", UriKind.Relative));
            // The icon stays in the tray until it is disposed, either on main window close or on
            // Exit.
            sysIcon = new NotifyIcon()
            {
                Icon = new System.Drawing.Icon(iconStream.Stream),
                Visible = true,
                Text = "Span center",
                // assign created context menu to it
                ContextMenu = new System.Windows.Forms.ContextMenu(menuItems),
            };

            // on sys icon click event
            sysIcon.Click += SysIcon_Click;

            //creates main window
            mainWindow = new MainWindow();
            //dispose of sys tray on main window close
            mainWindow.Closed += MainWindow_Closed;
        }

        // on main window close 
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            // just removes the icon from the tray
            sysIcon?.Dispose();
        }

        // on sys icon click
        private void SysIcon_Click(object sender, EventArgs e)
        {
            //if left mouse button was the witch responsible for clicking
            if ((e as MouseEventArgs).Button.Equals(MouseButtons.Left))
            {
                Console.WriteLine("Click");
                // emmits click event
                if (OnNotifyIconClick != null)
                {
                    // Right clicks are left to the context menu; only a left click raises the
                    // toggle event.
                    OnNotifyIconClick(this, e);
                }
            }  
        }

        /// <summary>
        /// Each menu handler re-raises with the App as sender instead of the menu item. Nothing
        /// happens when no one has subscribed.
        /// </summary>
        private void OnAutoCalibrationItemClick(object sender, EventArgs e)
        {
            if (OnAutomaticCalibrationClick != null)
            {
                OnAutomaticCalibrationClick(this, e);
            }
        }
        private void OnManualCalibrationItemClick(object sender, EventArgs e)
        {
            if (OnManualCalibrationClick != null)
            {
                OnManualCalibrationClick(this, e);
            }
        }
        private void OnImageAlignmentItemClick(object sender, EventArgs e)
        {
            if (OnImageAlignmentClick != null)
            {
                OnImageAlignmentClick(this, e);
            }
        }
        private void OnShowSettignsItemClick(object sender, EventArgs e)
        {
            // The settings item raises the same event as a left click on the icon, so both toggle
            // the main window.
            if (OnNotifyIconClick != null)
            {
                OnNotifyIconClick(this, e);
            }
        }
        private void OnExitClick(object sender, EventArgs e)
        {
            // removes the sys tray icon
            sysIcon.Dispose();
            // rases app exit even to shutdown the app entirely
            if (OnNotifyIconExit != null)
            {
                // MainWindow handles this by closing itself, and its Closed handler disposes the
                // icon again.
                OnNotifyIconExit(this, e);
            }
        }
    }
}
