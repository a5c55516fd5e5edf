using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;
using SpanHWService;
using SpanHWService.Controllers;
using SpanHWService.Helpers;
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
            SetOnInternal("Properties.Settings", "Default", "NetworkPrefix", "127.0.0.");
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Folder);
            IniPath = Path.Combine(Folder, "ImageAlign.ini");
            NamConfigEditor = new NamConfigEditor(IniPath);
            WarpingController = new WarpingController(NamConfigEditor, new ImageAlignProcess(Folder));
            Facade = new SpanSystemFacade((ISpanCanvasController)NewInternal("Controllers.SpanCanvasController"),
                new ProjectorController(), (ISpanServerController)NewInternal("Controllers.SpanServerController"), WarpingController,
                new TouchController((IUSBConnectivityChecker)NewInternal("Helpers.USBConnectivityChecker")), new NutuController());
        }

        // The program's internal classes are reached by reflection: Mono cannot check friend access to an
        // assembly whose ThemeInfo attribute names PresentationFramework, which Mono lacks.
        private static Type InternalType(string name)
        {
            return typeof(SpanSystemFacade).Assembly.GetType("SpanHWService." + name, true);
        }

        public static object NewInternal(string name)
        {
            return Activator.CreateInstance(InternalType(name));
        }

        /// <summary>
        /// Sets a property of the instance that an internal class keeps in a static property.
        /// </summary>
        public static void SetOnInternal(string name, string instanceName, string propertyName, object value)
        {
            Type type = InternalType(name);
            type.GetProperty(propertyName).SetValue(type.GetProperty(instanceName).GetValue(null), value);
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
