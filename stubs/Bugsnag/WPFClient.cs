// Stand-in for the Bugsnag error-report service's WPF client, which the served Bugsnag package does
// not have. It sends nothing: each report is one line on standard error.
using System;
using System.Linq;

namespace Bugsnag
{
    public enum Severity
    {
        Info,
        Warning,
        Error
    }

    public class Configuration
    {
        public string ReleaseStage { get; set; }
        public string[] NotifyReleaseStages { get; set; }
        public string AppVersion { get; set; }
    }
}

namespace Bugsnag.Clients
{
    public static class WPFClient
    {
        private static bool isStarted;

        public static Configuration Config { get; } = new Configuration();

        /// <summary>
        /// Turns reporting on and reports the exceptions that nothing in the AppDomain handled.
        /// </summary>
        public static void Start()
        {
            if (isStarted)
            {
                return;
            }
            isStarted = true;
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Notify(e.ExceptionObject as Exception, Severity.Error);
        }

        /// <summary>
        /// Reports only after Start and while ReleaseStage is one of NotifyReleaseStages.
        /// </summary>
        public static void Notify(Exception exception, Severity severity)
        {
            if (!isStarted || Config.NotifyReleaseStages == null || !Config.NotifyReleaseStages.Contains(Config.ReleaseStage))
            {
                return;
            }
            Console.Error.WriteLine("Bugsnag {0} (version {1}): {2}", severity, Config.AppVersion, exception);
        }
    }
}
