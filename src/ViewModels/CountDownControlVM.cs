/*
 * Exposes a visibility flag that raises PropertyChanged and builds the countdown animations.
 * StartAnimation gives each text block its own opacity animation. All three start together; the
 * staggering comes only from each one's key times.
 */
namespace SpanHWService.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// View-model for the countdown shown before a touch calibration; the control animates only
    /// while IsCountDownControlVisible is true.
    /// </summary>
    public class CountDownControlVM : INotifyPropertyChanged
    {
        private bool _isCountDownControlVisible;

        public bool IsCountDownControlVisible
        {
            get { return _isCountDownControlVisible; }
            set
            {
                // PropertyChanged fires on every assignment, even when the value is unchanged.
                _isCountDownControlVisible = value;
                NotifyPropertyChanged("IsCountDownControlVisible");
            }
        }

        /// <summary>
        /// Shows 3, 2 and 1 for one second each, in that order; every block is hidden outside its
        /// own second.
        /// </summary>
        public void StartAnimation(TextBlock three, TextBlock two, TextBlock one)
        {
            // Calling order does not matter: the second argument alone sets when each block
            // appears.
            ShowForOneSecond(three, 0);
            ShowForOneSecond(two, 1);
            ShowForOneSecond(one, 2);
        }

        private void ShowForOneSecond(TextBlock textBlock, int second)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            // Worked trace for second = 1: opacity is 0 from 0 s, 1 from 1 s and 0 from 2 s. The
            // animation ends at its last key time and holds 0 afterwards.
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.Zero)));
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(second))));
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(second + 1))));
            // BeginAnimation replaces any animation already running on Opacity, so calling
            // StartAnimation again restarts the countdown.
            textBlock.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no argument, CallerMemberName fills in the caller's name; the setter above passes
        /// it explicitly.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
