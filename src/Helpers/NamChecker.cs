using System;
using System.Net.NetworkInformation;

namespace SpanHWService.Helpers
{
    /// <summary>
    /// Class <c>NamChecker</c>is a class that implements INamChecker
    /// And initializes NAM Connection Monitoring 
    /// </summary>
    /// <remarks>
    /// This class updates <c>NamStatusChanged</c> Event with connection status,
    /// when NAM connection status is changed.
    /// </remarks>
    public class NamChecker : INamChecker
    {
        /// <summary>
        /// Variable <c>ConnectionStatus</c> that stores NAM connection Status.
        /// </summary>
        private NamConnectionStatus ConnectionStatus;

        /// <summary>
        /// Variable <c>Timer</c> that is an tmer that stores ping timer.
        /// </summary>
        private IMockTimer Timer;

        /// <summary>
        /// Variable <c>Ping</c> that stores ping interface.
        /// </summary>
        private IMockPing Ping;

        /// <summary>
        /// Variable <c>PingFrequency</c> that stores ping frequency in seconds.
        /// </summary>
        private readonly int PingFrequency = 5;

        /// <summary>
        /// Event <c>NamStatusChanged</c> that rises when NAm status is changed.
        /// </summary>
        public event EventHandler NamStatusChanged;

        /// <summary>
        /// Function <c>Initialize</c> that initializes NAM connection checking and starts PING process.
        /// </summary>
        public void Initialize(string IPaddress)
        {
            // Unknown until the first reply arrives. From Unknown, either a failure or a success
            // causes a transition.
            this.ConnectionStatus = NamConnectionStatus.Unknown;
            // The timer is started before Ping is assigned. A tick that fires before the next
            // lines run would find Ping null.
            this.Timer = new MockTimer(PingFrequency);
            this.Timer.TimerTick += Timer_TimerTick;
            this.Timer.TimerStart();
            this.Ping = new MockPing(IPaddress);
            this.Ping.PingCompleted += Ping_PingCompleted;
            if (NamStatusChanged != null)
            {
                NamStatusChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Function <c>Timer_TimerTick</c> that is an event handler for timer elapsed event,
        /// that sends PING request to server.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Timer Tick event args</param>
        private void Timer_TimerTick(object sender, EventArgs e)
        {
            Ping.SendPing();
        }


        /// <summary>
        /// Function <c>Ping_PingCompleted</c> that is event handler that handles Ping Completed Event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Ping Reply Args</param>
        private void Ping_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            // A ping that failed with an error has no reply and leaves the state unchanged.
            if (e.Reply == null)
            {
                return;
            }

            // Only TimedOut and DestinationHostUnreachable count as lost. Other failure statuses
            // leave the current state unchanged.
            if (ConnectionStatus == NamConnectionStatus.Connected || ConnectionStatus == NamConnectionStatus.Unknown)
            {
                if (e.Reply.Status == IPStatus.TimedOut || e.Reply.Status == IPStatus.DestinationHostUnreachable)
                {
                    ConnectionStatus = NamConnectionStatus.NotConnected;
                    if(NamStatusChanged != null)
                    {
                        NamStatusChanged(this, EventArgs.Empty);
                    }
                    // The return stops the success check below from also running in the same call.
                    return;
                }
            }
            if (ConnectionStatus == NamConnectionStatus.NotConnected || ConnectionStatus == NamConnectionStatus.Unknown)
            {
                if (e.Reply.Status == IPStatus.Success)
                {
                    ConnectionStatus = NamConnectionStatus.Connected;
                    if (NamStatusChanged != null)
                    {
                        NamStatusChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Function <c>GetNamStatus</c> that is public function that is used to get current NAM connection status.
        /// </summary>
        /// <returns>NamConnectionStatus that is Connected / Not Connected or Unknown.</returns>
        public NamConnectionStatus GetNamStatus()
        {
            return ConnectionStatus;
        }
    }
}
