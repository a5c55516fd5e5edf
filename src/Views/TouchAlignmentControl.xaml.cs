using System;
using System.Windows;
using System.Windows.Controls;

namespace SpanHWService.Views
{
    /// <summary>
    /// Interaction logic for TouchAlignmentControl.xaml
    /// </summary>
    public partial class TouchAlignmentControl : UserControl
    {
        public TouchAlignmentControl()
        {
            InitializeComponent();
        }

        // events for the main window to handle
        public delegate void AutomaticCalibration(object sender, EventArgs e);
        public delegate void ManualCalibration(object sender, EventArgs e);

        // event instance create so we can subscribe from main window
        public event AutomaticCalibration OnAutomaticCalibration;
        public event ManualCalibration OnManualCalibration;

        // raises automatic calibration event on button click
        private void OnAutomaticCalibrationClick(object sender, RoutedEventArgs e)
        {
            if (OnAutomaticCalibration != null)
            {
                OnAutomaticCalibration(this, EventArgs.Empty);
            }
        }

        // raises manual calibration event on button click
        private void OnManualCalibrationClick(object sender, RoutedEventArgs e)
        {
            if (OnManualCalibration != null)
            {
                OnManualCalibration(this, EventArgs.Empty);
            }
        }
    }
}
