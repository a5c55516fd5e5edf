/*
 * Tracks three readiness inputs: the HDMI connection, the NAM connection status and whether NAM is
 * configured. From them it derives IsImageAlignmentClickable, which each input setter recomputes
 * before raising its own notification. The button is clickable only when the status is Connected,
 * HDMI is connected and NAM is configured. InitializeVM starts HDMI false and status Unknown, so
 * the button stays off until updates arrive. It also toggles a help hint and opens the help
 * article through Process.Start.
 */
namespace SpanHWService.ViewModels
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Diagnostics;
    using SpanHWService.Helpers;
    using System.Windows.Media;

    public class ImageAlignmentVM : INotifyPropertyChanged
    {
        private const string HELP_ARTICLE_LINK = "http://span-help.example";

        /// <summary>
        /// Both brushes are parsed once per instance from hex strings, and #414141 is the darker of
        /// the two.
        /// </summary>
        SolidColorBrush DisabledButtonColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#414141");
        SolidColorBrush EnabledButtonColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#808080");

        private bool _isHDMIconnected;
        private NamConnectionStatus _connectionStatus;
        private bool _isNAMConfigured;
        private bool _isImageAlignmentClickable;
        private bool _isHelpHintVisible;

        public bool IsHDMIConnected
        {
            get { return _isHDMIconnected; }
            set
            {
                _isHDMIconnected = value;
                // Recomputing before notifying means handlers of this property already see the
                // updated clickability.
                SetImageAlingmentButtonClickability();
                NotifyPropertyChanged("IsHDMIConnected");
            }
        }

        public NamConnectionStatus ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                SetImageAlingmentButtonClickability();
                NotifyPropertyChanged("ConnectionStatus");
            }
        }

        public bool IsNAMConfigured
        {
            get { return _isNAMConfigured; }
            set
            {
                _isNAMConfigured = value;
                SetImageAlingmentButtonClickability();
                NotifyPropertyChanged("IsNAMConfigured");
            }
        }

        public bool IsImageAlignmentClickable
        {
            get { return _isImageAlignmentClickable; }
            set
            {
                _isImageAlignmentClickable = value;
                NotifyPropertyChanged("IsImageAlignmentClickable");
            }
        }

        public bool IsHelpHintVisible
        {
            get { return _isHelpHintVisible; }
            set
            {
                _isHelpHintVisible = value;
                NotifyPropertyChanged("IsHelpHintVisible");
            }
        }

        public void InitializeVM()
        {
            // set initial state
            IsHDMIConnected = false;
            // Each of these assignments recomputes clickability, and Unknown alone keeps the
            // result false.
            ConnectionStatus = NamConnectionStatus.Unknown;
            IsNAMConfigured = true;

            // set input state
            SetImageAlingmentButtonClickability();
        }

        /// <summary>
        /// For example, Connected with HDMI true and configured true gives true. Disconnected,
        /// Unknown, or either flag false gives false.
        /// </summary>
        public void SetImageAlingmentButtonClickability()
        {
            if (ConnectionStatus == NamConnectionStatus.Connected &&
                IsHDMIConnected &&
                IsNAMConfigured)
            {
                IsImageAlignmentClickable = true;
            }
            else
            {
                IsImageAlignmentClickable = false;
            }
        }

        public void SetHelpHintVisibility()
        {
            // Flips the hint: visible becomes hidden and hidden becomes visible.
            IsHelpHintVisible = IsHelpHintVisible ? false : true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public void ShowHelpArticle()
        {
            // Any exception thrown by Process.Start propagates to the caller, because nothing here
            // catches it.
            Process.Start(HELP_ARTICLE_LINK);
        }
    }
}
