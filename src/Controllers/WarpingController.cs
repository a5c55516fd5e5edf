/*
 * Runs the image-alignment process and monitors network and HDMI connectivity for one output or
 * two, chosen by configuration. Initialize attaches the process-exit handler and reads the config.
 * It then builds one NamChecker for a single output or two for dual, plus an HdmiChecker, and
 * re-raises their events as this class's own. StartWarpingScreen launches the process and sets
 * IsWarping; only the exit handler clears it, after recording the exit code and raising
 * OnWarpingCompleted, so Initialize must run first or the flag never resets. SetAlignmentSettings
 * writes a new config and rebuilds the checkers to match it.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using SpanHWService.Helpers;
using SpanHWService.Models;
using SpanHWService.Properties;

namespace SpanHWService.Controllers
{
    public class WarpingController : IWarpingController
    {
        public event EventHandler OnWarpingCompleted;

        private IImageAlignProcess alignmentProcess;

        /// <summary>
        /// True from a successful StartProcess until the exit handler runs, and it blocks a second
        /// launch. It is public, so outside code can change it too.
        /// </summary>
        public bool IsWarping;

        /// <summary>
        /// Configured IP addresses hold only the part after this prefix, which is put in front of
        /// them before they reach the checkers.
        /// </summary>
        private readonly string NetworkPrefix = Settings.Default.NetworkPrefix;

        private readonly string DefaultIPAddress = Settings.Default.NetworkPrefix + "11";

        public delegate void NamEthernetConnectivityHandler(object sender, NamEthernetStatusEventArgs e);

        public event NamEthernetConnectivityHandler OnNamEthernetConnectivityChanged;

        public delegate void NamHDMIConnectivityHandler(object sender, HDMIConnectivityEventArgs e);

        public event NamHDMIConnectivityHandler OnNamHDMIConnectivityChanged;

        /// <summary>
        /// Selects the combining rule in NamCheker1_NamStatusChanged: true reads both checkers,
        /// false reads only namCheker1.
        /// </summary>
        public bool Is1To2Enabled = false;

        private INamChecker namCheker1;

        /// <summary>
        /// Set only in dual mode and null otherwise; the combiner reads it only while Is1To2Enabled
        /// is true.
        /// </summary>
        private INamChecker namCheker2;

        private INamConfigEditor namConfigEditor;

        private IHdmiChecker hdmiChecker;

        /// <summary>
        /// Exit code of the last finished alignment run, 0 before any run has ended.
        /// </summary>
        private int exitCode = 0;

        /// <summary>
        /// Creates no checkers; Initialize builds them and attaches the process-exit handler.
        /// </summary>
        public WarpingController(INamConfigEditor namConfigEditor, IImageAlignProcess alignmentProcess)
        {
            this.namConfigEditor = namConfigEditor;
            this.alignmentProcess = alignmentProcess;
        }

        public string Initialize()
        {
            // Without this subscription IsWarping would never reset and OnWarpingCompleted would
            // never fire.
            alignmentProcess.OnProcessExited += AlignmentProcess_OnProcessExited;

            NamConfig cfg = namConfigEditor.ReadNAMConfiguration();

            // An empty Error means the read succeeded; any other text is returned to the caller
            // after falling back to a single default setup.
            if (cfg.Error == "") // no errors reading config file
            {
                // Only the exact string "Dual" selects two outputs; any other value, including
                // different casing, is treated as single.
                if (cfg.SystemType == "Dual")
                {
                    SetSystemType(true, NetworkPrefix + cfg.DualMonitorIPLeft, NetworkPrefix + cfg.DualMonitorIPRight);
                    hdmiChecker = new HdmiChecker(true);
                }
                else
                {
                    hdmiChecker = new HdmiChecker(false);
                    SetSystemType(false, NetworkPrefix + cfg.SingleIPAddress, null);
                }
                hdmiChecker.OnHDMIConnectivityChanged += HdmiChecker_OnHDMIConnectivityChanged;
                hdmiChecker.Initialize();

                return "";
            }
            else // there were errors while reading the config, create a default config
            {
                // Monitoring still starts on the default address, so the caller gets the error
                // text while the checks keep running.
                SetSystemType(false, DefaultIPAddress, null);

                hdmiChecker = new HdmiChecker(false);
                hdmiChecker.OnHDMIConnectivityChanged += HdmiChecker_OnHDMIConnectivityChanged;
                hdmiChecker.Initialize();

                return cfg.Error;
            }
        }

        public NamConfig GetConfigFromFile()
        {
            return namConfigEditor.ReadNAMConfiguration();
        }

        /// <summary>
        /// Rebuilds the Ethernet checkers for the chosen layout. Each old checker is unsubscribed
        /// before it is dropped, so it can no longer drive the combined status. Each new one is
        /// subscribed before Initialize, so events from initialization onward are seen. In single
        /// mode IP2 is ignored and namCheker2 ends up null.
        /// </summary>
        private void SetSystemType(bool IsDualSystem, string IP1, string IP2)
        {
            if (IsDualSystem)
            {
                // Set before the new checkers exist, so any status event they raise is combined by
                // the dual rule.
                Is1To2Enabled = true;

                if(namCheker1 != null)
                {
                    namCheker1.NamStatusChanged -= NamCheker1_NamStatusChanged;
                    namCheker1 = null;
                    namCheker1 = new NamChecker();
                    namCheker1.NamStatusChanged += NamCheker1_NamStatusChanged;
                    namCheker1.Initialize(IP1);
                }
                else
                {
                    namCheker1 = new NamChecker();
                    namCheker1.NamStatusChanged += NamCheker1_NamStatusChanged;
                    namCheker1.Initialize(IP1);
                }

                if(namCheker2 != null)
                {
                    namCheker2.NamStatusChanged -= NamCheker2_NamStatusChanged;
                    namCheker2 = null;
                    namCheker2 = new NamChecker();
                    namCheker2.NamStatusChanged += NamCheker2_NamStatusChanged;
                    namCheker2.Initialize(IP2);
                }
                else
                {
                    namCheker2 = new NamChecker();
                    namCheker2.NamStatusChanged += NamCheker2_NamStatusChanged;
                    namCheker2.Initialize(IP2);
                }
            }
            else
            {
                Is1To2Enabled = false;

                if(namCheker1 != null)
                {
                    namCheker1.NamStatusChanged -= NamCheker1_NamStatusChanged;
                    namCheker1 = null;
                    namCheker1 = new NamChecker();
                    namCheker1.NamStatusChanged += NamCheker1_NamStatusChanged;
                    namCheker1.Initialize(IP1);
                }
                else
                {
                    namCheker1 = new NamChecker();
                    namCheker1.NamStatusChanged += NamCheker1_NamStatusChanged;
                    namCheker1.Initialize(IP1);
                }

                if (namCheker2 != null)
                {
                    namCheker2.NamStatusChanged -= NamCheker2_NamStatusChanged;
                }
                namCheker2 = null;
            }
        }

        private void HdmiChecker_OnHDMIConnectivityChanged(object sender, HDMIConnectivityEventArgs e)
        {
            if (OnNamHDMIConnectivityChanged != null)
            {
                OnNamHDMIConnectivityChanged(this, e);
            }
        }

        /// <summary>
        /// Both checkers feed one combiner; the sender is ignored because the status is recomputed
        /// from both checkers on every call.
        /// </summary>
        private void NamCheker2_NamStatusChanged(object sender, EventArgs e)
        {
            NamCheker1_NamStatusChanged(sender, e);
        }

        /// <summary>
        /// Dual rule: any Unknown wins, then both Connected gives Connected, else NotConnected. For
        /// example, left Connected with right NotConnected gives NotConnected, and left
        /// NotConnected with right Unknown gives Unknown. The single rule copies namCheker1's
        /// status. The event fires on every change notification, even when the combined value is
        /// unchanged.
        /// </summary>
        private void NamCheker1_NamStatusChanged(object sender, EventArgs e)
        {
            if (Is1To2Enabled)
            {
                if (namCheker1.GetNamStatus() == NamConnectionStatus.Unknown || namCheker2.GetNamStatus() == NamConnectionStatus.Unknown)
                {
                    if(OnNamEthernetConnectivityChanged != null)
                    {
                        OnNamEthernetConnectivityChanged(this, new NamEthernetStatusEventArgs(NamConnectionStatus.Unknown));
                    }
                }
                else if (namCheker1.GetNamStatus() == NamConnectionStatus.Connected && namCheker2.GetNamStatus() == NamConnectionStatus.Connected)
                {
                    if (OnNamEthernetConnectivityChanged != null)
                    {
                        OnNamEthernetConnectivityChanged(this, new NamEthernetStatusEventArgs(NamConnectionStatus.Connected));
                    }
                }
                else
                {
                    if (OnNamEthernetConnectivityChanged != null)
                    {
                        OnNamEthernetConnectivityChanged(this, new NamEthernetStatusEventArgs(NamConnectionStatus.NotConnected));
                    }
                }
            }
            else
            {
                if (namCheker1.GetNamStatus() == NamConnectionStatus.Connected)
                {
                    if (OnNamEthernetConnectivityChanged != null)
                    {
                        OnNamEthernetConnectivityChanged(this, new NamEthernetStatusEventArgs(NamConnectionStatus.Connected));
                    }
                }
                else if (namCheker1.GetNamStatus() == NamConnectionStatus.Unknown)
                {
                    if (OnNamEthernetConnectivityChanged != null)
                    {
                        OnNamEthernetConnectivityChanged(this, new NamEthernetStatusEventArgs(NamConnectionStatus.Unknown));
                    }
                }
                else
                {
                    if (OnNamEthernetConnectivityChanged != null)
                    {
                        OnNamEthernetConnectivityChanged(this, new NamEthernetStatusEventArgs(NamConnectionStatus.NotConnected));
                    }
                }
            }
        }
        /// <summary>
        /// While a run is active it refuses with the text "Is Warping". Otherwise it returns
        /// StartProcess's result, where an empty string means the process started, and only then is
        /// IsWarping set.
        /// </summary>
        public string StartWarpingScreen()
        {
            if (IsWarping)
            {
                return "Is Warping";
            }
            
            string result = alignmentProcess.StartProcess();
            if(result == "")
            {
                IsWarping = true;
            }

            return result;
        }

        public int getExitCode()
        {
            return exitCode;
        }

        /// <summary>
        /// Stores the exit code before raising OnWarpingCompleted, so handlers calling getExitCode
        /// see this run's value. IsWarping is cleared only afterwards, so StartWarpingScreen still
        /// refuses while those handlers run.
        /// </summary>
        private void AlignmentProcess_OnProcessExited(object sender, EventArgs e)
        {
            exitCode = alignmentProcess.getExitCode();

            if (OnWarpingCompleted != null)
                OnWarpingCompleted(this, EventArgs.Empty);

            IsWarping = false;
        }

        /// <summary>
        /// Saves the settings first and switches to the new layout only if the write returned an
        /// empty string. If the write fails, it falls back to a single output at DefaultIPAddress
        /// and returns the write error. In both cases the old HdmiChecker is unsubscribed before it
        /// is replaced, so it no longer forwards events.
        /// </summary>
        public string SetAlignmentSettings(NamConfig namConfig)
        {
            string result =  namConfigEditor.WriteNAMConfiguration(namConfig);
            
            if(result == "")
            {
                if(namConfig.SystemType == "Dual")
                {
                    Is1To2Enabled = true;
                    SetSystemType(true, NetworkPrefix + namConfig.DualMonitorIPLeft, NetworkPrefix + namConfig.DualMonitorIPRight);
                    if(hdmiChecker != null)
                    {
                        hdmiChecker.OnHDMIConnectivityChanged -= HdmiChecker_OnHDMIConnectivityChanged;
                        hdmiChecker = null;
                        hdmiChecker = new HdmiChecker(true);
                    }
                    else
                    {
                        hdmiChecker = new HdmiChecker(true);
                    }
                }
                else
                {
                    Is1To2Enabled = false;
                    SetSystemType(false, NetworkPrefix + namConfig.SingleIPAddress, null);
                    if (hdmiChecker != null)
                    {
                        hdmiChecker.OnHDMIConnectivityChanged -= HdmiChecker_OnHDMIConnectivityChanged;
                        hdmiChecker = null;
                        hdmiChecker = new HdmiChecker(false);
                    }
                    else
                    {
                        hdmiChecker = new HdmiChecker(false);
                    }
                }
                // Subscribed before Initialize so events raised from initialization onward are
                // forwarded.
                hdmiChecker.OnHDMIConnectivityChanged += HdmiChecker_OnHDMIConnectivityChanged;
                hdmiChecker.Initialize();

                return "";
            }
            else
            {
                Is1To2Enabled = false;
                SetSystemType(false, DefaultIPAddress, null);

                if (hdmiChecker != null)
                {
                    hdmiChecker.OnHDMIConnectivityChanged -= HdmiChecker_OnHDMIConnectivityChanged;
                    hdmiChecker = null;
                    hdmiChecker = new HdmiChecker(false);
                }
                else
                {
                    hdmiChecker = new HdmiChecker(false);
                }
                hdmiChecker.OnHDMIConnectivityChanged += HdmiChecker_OnHDMIConnectivityChanged;
                hdmiChecker.Initialize();
            }

            return result;
        }
    }
    /// <summary>
    /// Carries the combined Ethernet status computed in NamCheker1_NamStatusChanged.
    /// </summary>
    public class NamEthernetStatusEventArgs : EventArgs
    {
        public NamConnectionStatus Status;

        public NamEthernetStatusEventArgs(NamConnectionStatus status)
        {
            Status = status;
        }
    }

}
