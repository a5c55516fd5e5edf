/*
 * Backs the image alignment settings view. InitializeVM reads a configuration through the injected
 * editor and copies its resolution, sleep timer, channel positions and last IP octets into
 * bindable properties. If the read returns null or carries a non-empty Error, it falls back to
 * ResetToDefault instead. It then snapshots both octets and the resolution, which resetOctets and
 * resetResolution restore, so those two need InitializeVM to have run first or they write null.
 * Every setter raises PropertyChanged, and the two info flags also raise ConfigInfoChecked, which
 * is computed from them.
 */
namespace SpanHWService.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using SpanHWService.Helpers;
    using SpanHWService.Models;
    using Bugsnag;

    public class ImageAlignmentSettingsVM : INotifyPropertyChanged
    {
        /// <summary>
        /// OneToTwo maps to the dual layout (IsDualSystem) and OneToOne to the single layout in
        /// SetViewForSelectedConfiguration.
        /// </summary>
        public enum SystemConfiguration
        {
            OneToTwo,
            OneToOne
        }
        /// <summary>
        /// Only stored by the constructor and read once, in InitializeVM.
        /// </summary>
        private INamConfigEditor namConfigEditor;
        private bool _isHelpHintVisible;
        private bool _isSingleSystem;
        private bool _isDualSystem;
        private string _selectedResolution;
        /// <summary>
        /// ResetToDefault assigns "1920 x 720" as a literal, which matches the first entry here
        /// character for character.
        /// </summary>
        private ObservableCollection<string> _resolutionOptions = new ObservableCollection<string>
        {
            "1920 x 720", "1920 x 1080"
        };
        // sleep timer
        private string _selectedSleepTimer;
        /// <summary>
        /// Only the fourth octet of each address is kept, as text, and it is never parsed or
        /// range-checked here.
        /// </summary>
        private string _ip1Octet4;
        private string _ip2Octet4;
        private string _channelAPosition;
        private string _channelBPosition;
        /// <summary>
        /// Together with the field below, these two flags are the only inputs to ConfigInfoChecked.
        /// </summary>
        private bool _oneToOneInfoChecked;
        private bool _twoToOneInfoChecked;

        // shared vars
        private string initial1Octet;
        /// <summary>
        /// These snapshots stay null until the end of InitializeVM assigns them.
        /// </summary>
        private string initial2Octet;
        private string initialResolution;
        

        public ImageAlignmentSettingsVM(INamConfigEditor namConfigEditor)
        {
            this.namConfigEditor = namConfigEditor;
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

        public bool IsSingleSystem
        {
            get { return _isSingleSystem; }
            set
            {
                _isSingleSystem = value;
                NotifyPropertyChanged("IsSingleSystem");
            }
        }

        public bool IsDualSystem
        {
            get { return _isDualSystem; }
            set
            {
                _isDualSystem = value;
                NotifyPropertyChanged("IsDualSystem");
            }
        }

        public string SelectedResolution
        {
            get { return _selectedResolution; }
            set
            {
                _selectedResolution = value;
                NotifyPropertyChanged("SelectedResolution");
            }
        }

        public ObservableCollection<string> ResolutionOptions
        {
            get
            {
                return _resolutionOptions;
            }
        }

        public string SelectedSleepTimer
        {
            get { return _selectedSleepTimer; }
            set
            {
                _selectedSleepTimer = value;
                NotifyPropertyChanged("SelectedSleepTimer");
            }
        }

        public string IP1Octet4
        {
            get { return _ip1Octet4; }
            set
            {
                _ip1Octet4 = value;
                NotifyPropertyChanged("IP1Octet4");
            }
        }

        public string IP2Octet4
        {
            get { return _ip2Octet4; }
            set
            {
                _ip2Octet4 = value;
                NotifyPropertyChanged("IP2Octet4");
            }
        }

        public string ChannelAPosition
        {
            get { return _channelAPosition; }
            set
            {
                _channelAPosition = value;
                NotifyPropertyChanged("ChannelAPosition");
            }
        }

        public string ChannelBPosition
        {
            get { return _channelBPosition; }
            set
            {
                _channelBPosition = value;
                NotifyPropertyChanged("ChannelBPosition");
            }
        }

        public bool OneToOneInfoChecked
        {
            get { return _oneToOneInfoChecked; }
            set
            {
                _oneToOneInfoChecked = value;
                NotifyPropertyChanged("OneToOneInfoChecked");
                // ConfigInfoChecked has no field or setter of its own, so its change has to be
                // announced from here and from TwoToOneInfoChecked.
                NotifyPropertyChanged("ConfigInfoChecked");
            }
        }

        public bool TwoToOneInfoChecked
        {
            get { return _twoToOneInfoChecked; }
            set
            {
                _twoToOneInfoChecked = value;
                NotifyPropertyChanged("TwoToOneInfoChecked");
                NotifyPropertyChanged("ConfigInfoChecked");
            }
        }

        public bool ConfigInfoChecked
        {
            // True if either info panel is checked: for example, false and true gives true, and
            // both false gives false.
            get { return TwoToOneInfoChecked || OneToOneInfoChecked; }
        }

        /// <summary>
        /// Switching to OneToTwo also clears OneToOneInfoChecked. The snapshots are left alone
        /// unless this runs from inside InitializeVM.
        /// </summary>
        public void ResetToDefault()
        {
            SelectedResolution = "1920 x 720";
            SelectedSleepTimer = "15";
            IP1Octet4 = "11";
            IP2Octet4 = "12";
            ChannelAPosition = "Left";
            ChannelBPosition = "Right";
            SetViewForSelectedConfiguration( SystemConfiguration.OneToTwo);
        }

        /// <summary>
        /// Puts back the values captured at the end of InitializeVM, discarding edits made since.
        /// </summary>
        public void resetOctets()
        {
            IP1Octet4 = initial1Octet;
            IP2Octet4 = initial2Octet;
        }

        public void resetResolution()
        {
            SelectedResolution = initialResolution;
        }

        public void SetHelpHintVisibility()
        {
            // Flips the flag, so false becomes true and true becomes false.
            IsHelpHintVisible = !IsHelpHintVisible ? true : false;
        }

        /// <summary>
        /// Hides the hint first, then loads either the stored configuration or the defaults.
        /// </summary>
        public void InitializeVM()
        {
            IsHelpHintVisible = false;

            // Read NAM Configuration
            NamConfig config = namConfigEditor.ReadNAMConfiguration();

            // Error must be exactly the empty string. A null Error fails this test, so defaults
            // are used.
            if (config != null && config.Error == "")
            {
                // set up the defaults for the config
                SelectedResolution = config.Resolution;
                SelectedSleepTimer = config.SleepTimer;
                
                // The comparison is exact and case-sensitive, so any value other than "Dual",
                // including null, takes the single branch.
                if (config.SystemType == "Dual")
                {
                    SetViewForSelectedConfiguration( SystemConfiguration.OneToTwo);
                    ChannelAPosition = config.DualMonitorNumberLeft;
                    ChannelBPosition = config.DualMonitorNumberRight;
                    IP1Octet4 = config.DualMonitorIPLeft;
                    IP2Octet4 = config.DualMonitorIPRight;
                }
                else
                {
                    SetViewForSelectedConfiguration( SystemConfiguration.OneToOne);
                    IP1Octet4 = config.SingleIPAddress;
                    // Single mode reads only one address, so the second octet is pinned to "12",
                    // the same value ResetToDefault uses.
                    IP2Octet4 = "12";
                }
            }
            else
            {
                // Set default VM settings
                ResetToDefault();
            }

            // store these temp values 
            this.initial1Octet = IP1Octet4;
            // This runs after either branch, so the reset methods return to the loaded values or
            // to the defaults.
            this.initial2Octet = IP2Octet4;
            this.initialResolution = SelectedResolution;
        }

        /// <summary>
        /// Any channelName other than "ChannelA" is treated as channel B. The other channel gets
        /// the opposite side: ("ChannelB", "Left") gives B Left and A Right. Any position other
        /// than "Left" gives the partner "Left".
        /// </summary>
        public void SetChannelPosition(string channelName, string position)
        {
            if (channelName == "ChannelA")
            {
                ChannelAPosition = position;
                ChannelBPosition = position == "Left" ? "Right" : "Left";
            }
            else
            {
                ChannelBPosition = position;
                ChannelAPosition = position == "Left" ? "Right" : "Left";
            }
        }

        /// <summary>
        /// The default branch only catches enum values outside the two names, for example a cast
        /// integer. It sets the dual layout but clears neither info flag.
        /// </summary>
        public void SetViewForSelectedConfiguration(SystemConfiguration configuration)
        {
            switch (configuration)
            {
                case SystemConfiguration.OneToTwo:
                    // set the persistent view
                    IsSingleSystem = false;
                    IsDualSystem = true;

                    // Reset the popup window
                    OneToOneInfoChecked = false;
                    break;
                case SystemConfiguration.OneToOne:
                    IsSingleSystem = true;
                    IsDualSystem = false;

                    // Reset the popup window
                    TwoToOneInfoChecked = false;
                    break;
                default:
                    IsSingleSystem = false;
                    IsDualSystem = true;
                    break;
            }
        }

        /// <summary>
        /// Opens or closes the one-to-one panel, sets IsSingleSystem true and closes the other
        /// panel. IsDualSystem is left as it was.
        /// </summary>
        public void ToggleOneToOneInfo()
        {
            OneToOneInfoChecked = !OneToOneInfoChecked;
            IsSingleSystem = true;
            TwoToOneInfoChecked = false;
        }

        /// <summary>
        /// Mirrors ToggleOneToOneInfo: it sets IsDualSystem true and leaves IsSingleSystem
        /// unchanged.
        /// </summary>
        public void ToggleTwoToOneInfo()
        {
            TwoToOneInfoChecked = !TwoToOneInfoChecked;
            IsDualSystem = true;
            OneToOneInfoChecked = false;
        }

        

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters pass the name explicitly. CallerMemberName fills it in only when this is called
        /// with no argument.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
