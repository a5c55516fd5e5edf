/*
 * Declares a ping send whose result arrives through the standard PingCompleted event.
 */
using System.Net.NetworkInformation;

namespace SpanHWService.Helpers
{
    public interface IMockPing
    {
        void SendPing();
        event PingCompletedEventHandler PingCompleted;
    }
}
