/*
 * Carries one alignment unit configuration as a plain set of strings. MainWindowVM builds one from
 * the settings screen and passes it to the facade, which hands back the stored one through
 * GetPreviousSettings.
 */
namespace SpanHWService.Models
{
    /// <summary>
    /// One alignment unit configuration as ImageAlign.ini holds it. The IP fields hold only the last
    /// octet; Error is "" for a configuration that was read without errors.
    /// </summary>
    public class NamConfig
    {
        /// <summary>
        /// Arguments are taken by position, so the order here must match each caller. For a dual
        /// system MainWindowVM passes empty strings for both single fields, and for a single system
        /// it passes empty strings for all four dual fields.
        /// </summary>
        public NamConfig(string Resolution, string SleepTimer, string Sensitivity, string SystemType,
            string SingleMonitorNumber, string SingleIPAddress,
            string DualMonitorNumberLeft, string DualMonitorIPLeft,
            string DualMonitorNumberRight, string DualMonitorIPRight, string Error)
        {
            // The parameters share their properties' names, so the this. prefix is needed; without
            // it each line would assign the parameter to itself and leave the property null.
            this.Resolution = Resolution;
            this.SleepTimer = SleepTimer;
            this.Sensitivity = Sensitivity;
            this.SystemType = SystemType;
            this.SingleMonitorNumber = SingleMonitorNumber;
            this.SingleIPAddress = SingleIPAddress;
            this.DualMonitorNumberLeft = DualMonitorNumberLeft;
            this.DualMonitorIPLeft = DualMonitorIPLeft;
            this.DualMonitorNumberRight = DualMonitorNumberRight;
            this.DualMonitorIPRight = DualMonitorIPRight;
            this.Error = Error;
        }

        public string Resolution { get; set; }
        public string SleepTimer { get; set; }
        /// <summary>
        /// MainWindowVM keeps the stored value here, or "8.0" when the stored configuration
        /// reported an error.
        /// </summary>
        public string Sensitivity { get; set; }
        /// <summary>
        /// MainWindowVM writes either "Single" or "Dual".
        /// </summary>
        public string SystemType { get; set; }
        public string SingleMonitorNumber { get; set; }
        public string SingleIPAddress { get; set; }
        /// <summary>
        /// MainWindowVM writes the text "Left" here and "Right" into DualMonitorNumberRight.
        /// </summary>
        public string DualMonitorNumberLeft { get; set; }
        public string DualMonitorIPLeft { get; set; }
        public string DualMonitorNumberRight { get; set; }
        public string DualMonitorIPRight { get; set; }
        public string Error { get; set; }
    }
}
