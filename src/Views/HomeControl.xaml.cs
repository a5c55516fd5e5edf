using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SpanHWService.Views
{
    /// <summary>
    /// Interaction logic for HomeControl.xaml
    /// </summary>
    public partial class HomeControl : UserControl
    {
        public HomeControl()
        {
            InitializeComponent();
        }

        // create event type & event instance in UserControl because of the publisher/subscriber
        // pattern - the user control should raise the event, but main window needs to handle it
        public delegate void TouchAlign(object sender, EventArgs e);
        public delegate void ImageAlign(object sender, EventArgs e);

        // event instance create so we can subscribe from main window
        public event TouchAlign OnTouchAlign;
        public event ImageAlign OnImageAlign;

        // raises touch alignment event on button click
        private void OnTouchCalibrationClick(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing. MainWindow subscribes through its
            // DataTemplate, so every HomeControl instance reaches the same handlers.
            if (OnTouchAlign != null)
            {
                // The sender is the control, not the button, and the args are always empty.
                OnTouchAlign(this, EventArgs.Empty);
            }
        }

        // raises image alignment event on button click
        private void OnImageAlignmentClick(object sender, RoutedEventArgs e)
        {
            if (OnImageAlign != null)
            {
                OnImageAlign(this, EventArgs.Empty);
            }
        }
    }
}
