using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;
using SpanHWService;
using SpanHWService.Controllers;
using SpanHWService.Helpers;
using SpanHWService.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpanHWService.Tests
{
    /// <summary>
    /// The span system as MainWindow joins it, over a temporary ImageAlign folder; only this
    /// machine's addresses are pinged.
    /// </summary>
    internal sealed class SpanSystem : IDisposable
    {
        public readonly string Folder;
        public readonly string IniPath;
        public readonly NamConfigEditor NamConfigEditor;
        public readonly WarpingController WarpingController;
        public readonly SpanSystemFacade Facade;

        public SpanSystem()
        {
            Settings.Default.NetworkPrefix = "127.0.0.";
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Folder);
            IniPath = Path.Combine(Folder, "ImageAlign.ini");
            NamConfigEditor = new NamConfigEditor(IniPath);
            WarpingController = new WarpingController(NamConfigEditor, new ImageAlignProcess(Folder));
            Facade = new SpanSystemFacade(new SpanCanvasController(), new ProjectorController(), new SpanServerController(),
                WarpingController, new TouchController(new USBConnectivityChecker()), new NutuController());
        }

        public void WriteIni(params string[] lines)
        {
            File.WriteAllText(IniPath, string.Join("\r\n", lines) + "\r\n");
        }

        /// <summary>
        /// Runs this thread's dispatcher, and so its timers, until done() or the time is up.
        /// </summary>
        public static void PumpUntil(Func<bool> done, double seconds = 12)
        {
            DispatcherFrame frame = new DispatcherFrame();
            Stopwatch stopwatch = Stopwatch.StartNew();
            DispatcherTimer timer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Normal, (sender, e) =>
            {
                if (done() || stopwatch.Elapsed.TotalSeconds > seconds)
                    frame.Continue = false;
            }, Dispatcher.CurrentDispatcher);
            timer.Start();
            Dispatcher.PushFrame(frame);
            timer.Stop();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
