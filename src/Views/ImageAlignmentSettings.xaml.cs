/*
 * Code-behind for the image-alignment settings view. The OK and Cancel buttons only raise plain
 * events for a subscriber to handle. The help, info, channel and system-configuration controls
 * call straight into the ImageAlignmentSettingsVM held as DataContext. The control keeps no state
 * of its own, so every setting lives in that view model.
 */
using SpanHWService.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SpanHWService.Views
{
    /// <summary>
    /// Interaction logic for ImAlSettingsControl.xaml
    /// </summary>
    public partial class ImAlSettingsControl : UserControl
    {
        public ImAlSettingsControl()
        {
            InitializeComponent();
        }

        //events raised by this user control
        public event ImageAlignSettingsOK OnImageAlignOK;
        public event ImageAlignSettingsCANCEL OnImageAlignCANCEL;

        //delegate declarations
        public delegate void ImageAlignSettingsOK(object sender, EventArgs e);
        public delegate void ImageAlignSettingsCANCEL(object sender, EventArgs e);

        // raises OK event
        private void OnImageAlignSettingsOK(object sender, RoutedEventArgs e)
        {
            // Checking for null first means a click does nothing when no handler is attached;
            // EventArgs.Empty is passed because the event carries no data.
            if (OnImageAlignOK != null)
            {
                OnImageAlignOK(this, EventArgs.Empty);
            }
        }

        //raises CANCEL event
        private void OnImageAlignSettingsCANCEL(object sender, RoutedEventArgs e)
        {
            // Cancel follows the same pattern as OK, so the subscriber decides whether changes
            // made in the view model are applied or dropped.
            if (OnImageAlignCANCEL != null)
            {
                OnImageAlignCANCEL(this, EventArgs.Empty);
            }
        }

        // toggle help hints
        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            (DataContext as ImageAlignmentSettingsVM).SetHelpHintVisibility();
        }

        // sets position of channel A
        private void ChannelA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ImageAlignmentSettingsVM).SetChannelPosition("ChannelA", ((sender as ComboBox).SelectedItem as ComboBoxItem).Content.ToString());
        }

        // sets position of channel B
        private void ChannelB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ImageAlignmentSettingsVM).SetChannelPosition("ChannelB", ((sender as ComboBox).SelectedItem as ComboBoxItem).Content.ToString());
        }


        /// <summary>
        /// The null-conditional call makes the click a no-op when DataContext is not an
        /// ImageAlignmentSettingsVM.
        /// </summary>
        private void OneToOneInfoClick(object sender, RoutedEventArgs e)
        {
            (DataContext as ImageAlignmentSettingsVM)?.ToggleOneToOneInfo();
        }

        private void TwoToOneInfoClick(object sender, RoutedEventArgs e)
        {
            (DataContext as ImageAlignmentSettingsVM)?.ToggleTwoToOneInfo();
        }

        /// <summary>
        /// Checking the dual-system option switches the view model to the OneToTwo configuration.
        /// The single-system handler below selects OneToOne instead.
        /// </summary>
        private void OnDualSystemChecked(object sender, RoutedEventArgs e)
        {
            (DataContext as ImageAlignmentSettingsVM)?.SetViewForSelectedConfiguration(ImageAlignmentSettingsVM.SystemConfiguration.OneToTwo);
        }

        private void OnSingleSystemChecked(object sender, RoutedEventArgs e)
        {
            (DataContext as ImageAlignmentSettingsVM)?.SetViewForSelectedConfiguration(ImageAlignmentSettingsVM.SystemConfiguration.OneToOne);
        }
    }
}
