/*
 * Declares a watcher for one IP address that reports a three-valued status and raises an event
 * when that status changes.
 */
using System;

namespace SpanHWService.Helpers
{
    public interface INamChecker
    {
        void Initialize(string IPaddress);
        NamConnectionStatus GetNamStatus();
        event EventHandler NamStatusChanged;
    }

    public enum NamConnectionStatus
    {
        Connected,
        Unknown,
        NotConnected
    }
}
