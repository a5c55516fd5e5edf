using SpanHWService.ViewModels;
using System.Windows;
using System.Windows.Controls;


namespace SpanHWService.Views
{
    /// <summary>
    /// Interaction logic for CountDownControl.xaml
    /// </summary>
    public partial class CountDownControl : UserControl
    {
        public CountDownControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs on both show and hide. The view model flag decides whether to animate, and the
        /// text blocks are passed in 3, 2, 1 order.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //if usercontrol became visible and is of correct viewmodel type, start animation
            if (DataContext != null && DataContext is CountDownControlVM && (DataContext as CountDownControlVM).IsCountDownControlVisible)
            {
               (DataContext as CountDownControlVM).StartAnimation(T3, T2, T1);
            }
        }
    }
}
