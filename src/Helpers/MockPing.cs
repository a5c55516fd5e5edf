using System;
using System.Net.NetworkInformation;

namespace SpanHWService.Helpers
{
    /// <summary>
    /// Class <c>MockPing</c> that is similar with IPing, with functionality for mocking purposes in tests 
    /// New version of MockPing is needed because of there is no method to mock .NET's Ping
    /// </summary>
    public class MockPing : IMockPing
    {
        /// <summary>
        /// Variable <c>ping</c> that instance of PING
        /// </summary>
        private Ping ping;

        /// <summary>
        /// Variable <c>IPaddress</c> that stores IP address where PING is running
        /// </summary>
        private string IPaddress;
        
        /// <summary>
        /// Variable <c>isPingCompleted</c> that sotores ping's state
        /// </summary>
        private bool isPingCompleted;

        /// <summary>
        /// Event <c>PingCompleted</c> that rises when ping is completed
        /// </summary>
        public event PingCompletedEventHandler PingCompleted;

        /// <summary>
        /// Constructor of function <c>MockPing</c> that initializes instance of MockPing with IP address where ping is operatin
        /// </summary>
        /// <param name="IPaddress">variable <c>IPaddress</c> that is ip_address</param>
        /// <returns>object of <c>MockPing</c></returns>
        public MockPing(string IPaddress)
        {
            this.IPaddress = IPaddress;
            this.ping = new Ping();
            // Starts true so the first SendPing goes out.
            this.isPingCompleted = true;
            this.ping.PingCompleted += Ping_PingCompleted;
        }

        /// <summary>
        /// Function <c>Ping_PingCompleted</c> that is even handler for PingCompleted event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">PingCompleted event args</param>
        /// <returns></returns>
        private void Ping_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            // Re-arms SendPing before forwarding the result, so a handler that sends again is not
            // dropped.
            this.isPingCompleted = true;
            if (PingCompleted != null)
            {
                PingCompleted(sender, e);
            }
        }

        /// <summary>
        /// Function <c>SendPing</c> that executes ping to specific IP with async method SendPingAsync
        /// </summary>
        public async void SendPing()
        {
            if (isPingCompleted == true)
            {
                isPingCompleted = false;
                try
                {
                    await ping.SendPingAsync(IPaddress);
                }
                catch (Exception)
                {
                    // A ping that throws, e.g. for a host that cannot be resolved, re-arms
                    // SendPing here so the next tick sends again.
                    this.isPingCompleted = true;
                }
            }
        }
    }
}
