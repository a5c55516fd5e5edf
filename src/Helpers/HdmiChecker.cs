/*
 * Tracks whether enough displays whose friendly name contains "NAM" are attached: one for a single
 * system, two for a dual one. Initialize and every display-settings change rerun the same check,
 * update IsHDMIConnected, and raise OnHDMIConnectivityChanged with the state and, when the screen
 * query throws, its message. The event fires on every check whether or not the state changed, so
 * subscribers must tolerate repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SpanHWService.Tools;

namespace SpanHWService.Helpers
{
    class HdmiChecker : IHdmiChecker
    {
        public delegate void HDMIConnected(object sender, HDMIConnectivityEventArgs e);
        public event HDMIConnected OnHDMIConnectivityChanged;
        public bool IsHDMIConnected = false;
        public bool IsDualSystem = false;

        public HdmiChecker(Boolean IsDualSystem)
        {
            this.IsDualSystem = IsDualSystem;
        }

        public void Initialize()
        {
            this.IsHDMIConnected = false;
            // Removing the handler before adding it keeps repeated Initialize calls from stacking
            // duplicate subscriptions.
            SystemEvents.DisplaySettingsChanged -= DisplaySettingsChanged;
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
            string resultError = GetHDMIConnectionStatus(IsDualSystem);
            // Both branches raise the event. On error the state is forced false, otherwise it
            // carries what GetHDMIConnectionStatus just set.
            if (resultError != "")
            {
                IsHDMIConnected = false;
                if (OnHDMIConnectivityChanged != null)
                {
                    OnHDMIConnectivityChanged(this, new HDMIConnectivityEventArgs(IsHDMIConnected, resultError));
                }
            }
            else
            {
                if (OnHDMIConnectivityChanged != null)
                {
                    OnHDMIConnectivityChanged(this, new HDMIConnectivityEventArgs(IsHDMIConnected,""));
                }
            }
        }

        /// <summary>
        /// Raised by SystemEvents, so the check runs again whenever display settings change, such
        /// as monitors being plugged, removed or rearranged.
        /// </summary>
        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            string resultError = GetHDMIConnectionStatus(IsDualSystem);
            if (resultError != "")
            {
                IsHDMIConnected = false;
                if (OnHDMIConnectivityChanged != null)
                {
                    OnHDMIConnectivityChanged(this, new HDMIConnectivityEventArgs(IsHDMIConnected, resultError));
                }
            }
            else
            {
                if (OnHDMIConnectivityChanged != null)
                {
                    OnHDMIConnectivityChanged(this, new HDMIConnectivityEventArgs(IsHDMIConnected, ""));
                }
            }
        }

        /// <summary>
        /// Returns an empty string on success and the exception message on failure, with
        /// IsHDMIConnected set on every path before returning.
        /// </summary>
        private string GetHDMIConnectionStatus(Boolean IsDualSystem)
        {
            try
            {
                List<string> CurrentlyAvaliableScreens = ScreenInterrogatory.GetAllMonitorsFriendlyNames().ToList();

                if (!IsDualSystem) // single
                {
                    int namScreenIndex = FindNAMinList(CurrentlyAvaliableScreens);
                    if (namScreenIndex != -1)
                    {
                        this.IsHDMIConnected = true;
                    }
                    else
                    {
                        this.IsHDMIConnected = false;
                    }
                    return "";
                }

                //dual
                int firstNamScreenIndex = FindNAMinList(CurrentlyAvaliableScreens);
                if (firstNamScreenIndex != -1)
                {
                    // Removing the first match lets the second search find a different screen.
                    // Example: ["NAM A", "Dell", "NAM B"] drops index 0, then finds "NAM B" at
                    // index 1, so a dual system counts as connected; with only one NAM screen it
                    // does not.
                    CurrentlyAvaliableScreens.RemoveAt(firstNamScreenIndex);
                    if (FindNAMinList(CurrentlyAvaliableScreens) != -1)
                    {
                        this.IsHDMIConnected = true;
                    }
                    else
                    {
                        this.IsHDMIConnected = false;
                    }
                }
                else
                {
                    this.IsHDMIConnected = false;
                }

                return "";
            }
            catch (Exception ex)
            {
                this.IsHDMIConnected = false;
                return ex.Message;
            }
        }

        private int FindNAMinList(List<string> avaliableScreens)
        {
            for (int i = 0; i < avaliableScreens.Count; i++)
            {
                // Case-sensitive substring match, so "nam" would not count, and the first match in
                // list order wins.
                if (avaliableScreens[i].Contains("NAM"))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Carries the connection state and an error text that is empty when the check succeeded.
    /// </summary>
    public class HDMIConnectivityEventArgs : EventArgs
    {
        public bool IsConnected;
        public String Error;

        public HDMIConnectivityEventArgs(bool IsConnected,String Error)
        {
            this.IsConnected = IsConnected;
            this.Error = Error;
        }
    }
}
