using Bugsnag.Clients;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace SpanHWService.Helpers
{
    /// <summary>
    /// Class <c>ImageAlignProcess</c> that manages whole process of launching ImageAlign
    /// </summary>
    public class ImageAlignProcess : IImageAlignProcess
    {
        /// <summary>
        /// The launcher may leave one or two ImageAlign instances running. Each instance found is
        /// kept here so its exit can be watched.
        /// </summary>
        private Process imageAlignProcess1;
        private Process imageAlignProcess2;
        public event EventHandler OnProcessExited;

        /// <summary>
        /// Reset to 0 on each start. It is set to 1 when a watched instance exits with a non-zero
        /// code.
        /// </summary>
        private int pesimisticExitCode;
        /// <summary>
        /// Reset to 0 on each start and set to 1 by the exit that reports, so it reports once.
        /// </summary>
        private int exitReported;
        private string PathToProcess;

        /// <summary>
        /// Constructor function that initializes instance of <c>ImageAlignProcess</c>
        /// </summary>
        /// <param name="PathToProcess">path to process.</param>
        public ImageAlignProcess(String PathToProcess)
        {
            this.PathToProcess = PathToProcess;
        }

        /// <summary>
        /// function <c>StartProcess</c> that starts ImageAlign process
        /// </summary>
        /// <returns><c>String</c> Error message that is empty if process started successfully</returns>
        /// <remarks>
        /// This function starts ImageAlign process and also subscribes to exit event of the process
        /// also this function waits for the second started process (second instance), because for dual monitor
        /// we need it and we have to subscribe on their exit event
        /// (Sometimes ImageAlign executable runs 2 instances of itself by one click)
        /// </remarks>
        public String StartProcess()
        {
            try
            {
                pesimisticExitCode = 0;
                exitReported = 0;
                imageAlignProcess2 = null;
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.WorkingDirectory = PathToProcess;
                // This is the launcher, not ImageAlign itself. The instances to watch are found
                // afterwards by process name.
                psi.FileName = "LaunchImageAlign";
                psi.UseShellExecute = true;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = true;
                Process launcherProcess = new Process()
                {
                    StartInfo = psi,
                    EnableRaisingEvents = true,
                };
                launcherProcess.Start();
                launcherProcess.Dispose();

                Process[] pname = Process.GetProcessesByName("ImageAlign"); //recognize number of processes running
                bool is_2_process = false;
                Boolean secondInstanceWaitStarted = false;

                int timeout_seconds = 10;
                Stopwatch timer = new Stopwatch();
                timer.Start();

                // The first pass allows up to 10 s for ImageAlign to appear. Once exactly one
                // instance is seen, the window restarts at 1 s to wait for a possible second
                // instance. The loop also ends early when two are found.
                while (timer.Elapsed < TimeSpan.FromSeconds(timeout_seconds) && !is_2_process)
                {
                    pname = Process.GetProcessesByName("ImageAlign");
                    // This guard makes sure the 1 s window is started only once. Without it, a single
                    // instance would reset the timer forever.
                    if (pname.Count() == 1 && !secondInstanceWaitStarted)
                    {
                        timeout_seconds = 1;
                        timer.Stop();
                        timer.Reset();
                        timer.Start();
                        secondInstanceWaitStarted = true;
                        continue;
                    }
                    if (pname.Count() == 2) //for two process
                    {
                        is_2_process = true;
                    }
                    
                }
                timer.Stop();

                // If no instance appeared within the timeout, nothing could be watched, so the
                // start is reported as failed.
                if (pname.Count() >= 1)
                {
                    imageAlignProcess1 = pname[0];
                    imageAlignProcess1.EnableRaisingEvents = true;
                    imageAlignProcess1.Exited += ImageAlignProcess_Exited;
                    if (pname.Count() == 2)
                    {
                        imageAlignProcess2 = pname[1];
                        imageAlignProcess2.EnableRaisingEvents = true;
                        imageAlignProcess2.Exited += ImageAlignProcess_Exited;
                    }
                }
                else
                {
                    return "Image alignment did not start. Please try again.";
                }
                return "";
            }
            catch (Exception ex)
            {
                Bugsnag.Clients.WPFClient.Notify(ex, Bugsnag.Severity.Warning);
                return ex.Message;
            }
        }

        /// <summary>
        /// Event handler for exit event of ImageAlign
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void ImageAlignProcess_Exited(object sender, EventArgs e)
        {
            // Each watched instance raises this event. It only reports once no ImageAlign process
            // remains, so with two instances the first exit is ignored.
            Process[] pname = Process.GetProcessesByName("ImageAlign");

            if (pname.Count() > 0)
            {
                return;
            }

            // Two instances that exit at nearly the same time both find none left; only the
            // first of them reports.
            if (Interlocked.Exchange(ref exitReported, 1) == 1)
            {
                return;
            }

            if (OnProcessExited != null)
            {
                // A second instance is watched only when this start found one.
                if (imageAlignProcess2 != null)
                {
                    if (imageAlignProcess1.ExitCode != 0 || imageAlignProcess2.ExitCode != 0)
                    {
                        pesimisticExitCode = 1;
                    }
                }
                else
                {
                    if (imageAlignProcess1.ExitCode != 0)
                    {
                        pesimisticExitCode = 1;
                    }
                }

                OnProcessExited(this, e);
            }
        }

        /// <summary>
        /// function <c>getExitCode</c> that returns exicode of process
        /// </summary>
        /// <returns><c>int</c> 0 if exit code is ok and 1 - otherwise</returns>
        /// <remarks>
        /// This function gets exitcode from process
        /// if there are two processes and only one is ok, function also return 1
        /// </remarks>
        public int getExitCode()
        {
            return pesimisticExitCode;
        }


    }
}
