using SpanHWService.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;


namespace SpanHWService.Views
{
    /// <summary>
    /// Interaction logic for ImageAlignment.xaml
    /// </summary>
    public partial class ImageAlignmentControl : UserControl
    {
        public ImageAlignmentControl()
        {
            InitializeComponent();
        }

        // events for the main window to handle
        public delegate void ImageAlignmentClicked(object sender, EventArgs e);
        public delegate void ImageAlignmentSettingsClicked(object sender, EventArgs e);

        // event instance for this user control
        public event ImageAlignmentClicked OnImageAlignmentClicked;
        public event ImageAlignmentSettingsClicked OnImageAlignmentSettingsClicked;

        // button callbacks for subscription to main window

        // raises image alignment clicked event
        private void OnStartImageAlignment(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing. MainWindow's handler checks connection
            // and configuration state itself before starting.
            if (OnImageAlignmentClicked != null)
            {
                OnImageAlignmentClicked(this, EventArgs.Empty);
            }
        }

        // raises image alignment settings clicked event
        private void OnSettingsClick(object sender, RoutedEventArgs e)
        {
            if (OnImageAlignmentSettingsClicked != null)
            {
                OnImageAlignmentSettingsClicked(this, EventArgs.Empty);
            }
        }

        // shows hints
        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            (DataContext as ImageAlignmentVM).SetHelpHintVisibility();
        }

        /// <summary>
        /// The null-conditional call makes the click do nothing when the DataContext is missing or
        /// is not an ImageAlignmentVM.
        /// </summary>
        private void OnHelpLinkClick(object sender, RoutedEventArgs e)
        {
            (DataContext as ImageAlignmentVM)?.ShowHelpArticle();
        }
    }
}
