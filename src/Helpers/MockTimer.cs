using System;
using System.Windows.Threading;


namespace SpanHWService.Helpers
{
    /// <summary>
    /// Class <c>MockTimer</c> that is similar with DispatcherTimer, with functionality for mocking purposes in tests 
    /// </summary>
    public class MockTimer : IMockTimer
    {
        /// <summary>
        /// Variable <c>Timer</c> that is private timer
        /// </summary>
        private DispatcherTimer Timer;

        /// <summary>
        /// Variable <c>Interval</c> that stores timer interval
        /// </summary>
        private int Interval;

        /// <summary>
        /// Constructor of function <c>MockTimer</c> that initializes instance of MockTimer with timer interval as arguments
        /// </summary>
        /// <param name="Interval">variable <c>Interval</c> that is timer interval</param>
        /// <returns>object of <c>MockTimer</c></returns>
        public MockTimer(int Interval)
        {
            this.Timer = new DispatcherTimer();
            this.Interval = Interval;
            // Interval is in whole seconds: 5 gives a tick every 5 s.
            Timer.Interval = new TimeSpan(0, 0, Interval);
            Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Function <c>Timer_Tick</c> that is even handler for Timer 'tick' event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Timer Tick event args</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Ticks with no subscriber are dropped.
            if (TimerTick != null)
            {
                TimerTick(sender, e);
            }
        }

        /// <summary>
        /// Event <c>TimerTick</c> that rises when timer is elapsed
        /// </summary>
        public event EventHandler TimerTick;

        /// <summary>
        /// Function <c>TimerStart</c> that starts timer
        /// </summary>
        public void TimerStart()
        {
            Timer.Start();
        }

        /// <summary>
        /// Function <c>TimerStop</c> that stops timer
        /// </summary>
        public void TimerStop()
        {
            Timer.Stop();
        }
    }
}
