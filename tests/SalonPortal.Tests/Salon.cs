using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Headless;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SalonPortal.Tests
{
    /// <summary>
    /// Runs the app on the device stand-in against the cloud stand-in, started on a free port of
    /// this machine, and drives it as a finger would.
    /// </summary>
    public static class Salon
    {
        public const string Serial = "1234567";

        public static readonly string Server = StartCloud();

        public static readonly Phone Phone = Phone.Start(runLoop: true);

        private static string StartCloud()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string server = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string dll = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "SalonPortal.Tests"), Path.Combine("stubs", "Cloud")), "Cloud.dll");
            var cloud = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {server}") { RedirectStandardOutput = true });
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => cloud.Kill();
            while (!cloud.StandardOutput.ReadLine().Contains("Now listening on"))
            {
            }
            cloud.StandardOutput.ReadToEndAsync();

            Environment.SetEnvironmentVariable("SALONPORTAL_SERVER", server);
            return server;
        }

        public static string NewDataFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "salonportal-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// Starts the app as the device's start program does, with the data folder given or a new one.
        /// </summary>
        public static async Task<App> Start(string data = null)
        {
            Environment.SetEnvironmentVariable("SALONPORTAL_DATA", data ?? NewDataFolder());
            await await On(() => PopupNavigation.Instance.PopAllAsync());
            return await On(() =>
            {
                var app = new App();
                app.SendStart();
                Phone.Show(app);
                return app;
            });
        }

        /// <summary>
        /// Runs the work on the phone's main thread.
        /// </summary>
        public static Task<T> On<T>(Func<T> work)
        {
            var done = new TaskCompletionSource<T>();
            Phone.Loop.Post(_ =>
            {
                try { done.SetResult(work()); }
                catch (Exception ex) { done.SetException(ex); }
            }, null);
            return done.Task;
        }

        public static Task On(Action work) => On(() => { work(); return true; });

        /// <summary>
        /// Waits until the condition holds on the main thread, as the app's requests come back.
        /// </summary>
        public static async Task Until(Func<bool> condition)
        {
            for (var watch = Stopwatch.StartNew(); watch.Elapsed < TimeSpan.FromSeconds(20); await Task.Delay(20))
            {
                if (await On(condition))
                    return;
            }
            throw new TimeoutException("Shown last:\n" + string.Join("\n", Phone.Lines.TakeLast(30)));
        }

        public static async Task<T> Top<T>() where T : Page
        {
            await Until(() => Phone.Top is T);
            return (T)Phone.Top;
        }

        /// <summary>
        /// Whether an alert holding the text was shown since the line given.
        /// </summary>
        public static bool Alerted(string text, int since) => Phone.Lines.Skip(since).Any(line => line.StartsWith("! ") && line.Contains(text));

        public static void Click(Button button) => ((IButtonController)button).SendClicked();

        public static async Task LogInThroughPopup(string serial, string code, string password)
        {
            var popup = await Top<LoginPopupPage>();
            await On(() =>
            {
                popup.FindByName<Entry>("SerialNumberEntry").Text = serial;
                popup.FindByName<Entry>("UsernameEntry").Text = code;
                popup.FindByName<Entry>("PasswordEntry").Text = password;
                Click(popup.FindByName<Button>("LoginButton"));
            });
        }
    }
}
