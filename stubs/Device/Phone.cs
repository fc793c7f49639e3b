// Stand-in for the phone and its renderers (no phone host runs here): a headless Xamarin.Forms
// platform with one main thread, animations off and the SALONPORTAL_THEME setting. It shows pages
// by printing their visible texts as they appear, prints each alert and answers it with its accept
// button, sends Appearing and Disappearing as a NavigationPage pushes and pops, and honours focus
// requests as a tap on the entry would.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Headless
{
    public class Phone
    {
        private readonly HashSet<VisualElement> _rendered = new HashSet<VisualElement>();
        private readonly List<Page> _shown = new List<Page>();
        private readonly List<string> _lines = new List<string>();
        private VisualElement _focused;

        public static Phone Current { get; private set; }

        public MainLoop Loop { get; } = new MainLoop();

        /// <summary>
        /// The page on top of the screen: the last one that appeared and has not disappeared.
        /// </summary>
        public Page Top => _shown.LastOrDefault();

        /// <summary>
        /// Everything printed so far: pages, each a title line and its texts, and alerts.
        /// </summary>
        public IReadOnlyList<string> Lines { get { lock (_lines) return _lines.ToList(); } }

        /// <summary>
        /// Makes this the platform, once a process. With runLoop the main loop runs on a thread of its
        /// own; without, the caller runs it.
        /// </summary>
        public static Phone Start(bool runLoop)
        {
            if (Current != null)
                return Current;

            var phone = Current = new Phone();
            Device.PlatformServices = new PlatformServices(phone.Loop);
            Device.Info = new PhoneInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (page, alert) =>
            {
                // Every alert is answered at once: true when it has an accept button, false
                // otherwise. On a device, DisplayAlert waits for the user's tap.
                phone.Print($"! {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                phone.Loop.Post(_ => alert.SetResult(alert.Accept != null), null);
            });
            if (runLoop)
                new Thread(phone.Loop.Run) { IsBackground = true, Name = "main" }.Start();
            return phone;
        }

        /// <summary>
        /// Shows the app's MainPage and follows its pages from then on.
        /// </summary>
        public void Show(Application app)
        {
            _shown.Clear();
            app.PageAppearing += (sender, page) => Appeared(page);
            app.PageDisappearing += (sender, page) => _shown.Remove(page);
            if (app.MainPage is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    ((IPageController)stack[stack.Count - 2]).SendDisappearing();
                    Render(e.Page);
                    ((IPageController)e.Page).SendAppearing();
                };
                navigation.Popped += (sender, e) =>
                {
                    ((IPageController)e.Page).SendDisappearing();
                    ((IPageController)navigation.CurrentPage).SendAppearing();
                };
            }
            Render(app.MainPage);
            ((IPageController)app.MainPage).SendAppearing();
        }

        /// <summary>
        /// The visible texts of an element and all below it, as the screen shows them.
        /// </summary>
        public static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;

            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    yield return label.Text;
                    break;
                case InputView input:
                    string text = input is Entry entry && entry.IsPassword ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    yield return "[" + (string.IsNullOrEmpty(text) ? input.Placeholder : text) + "]";
                    break;
                case Button button:
                    yield return "(" + button.Text + ")";
                    break;
                case Switch toggle:
                    yield return toggle.IsToggled ? "<aan>" : "<uit>";
                    break;
            }

            foreach (Element child in Children(element))
                foreach (string text in Texts(child))
                    yield return text;
        }

        private static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case TableView table:
                    return table.Root.SelectMany(section => section);
                case ListView list:
                    return ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                case ViewCell cell:
                    return new[] { cell.View };
                default:
                    return ((IElementController)element).LogicalChildren;
            }
        }

        private void Appeared(Page page)
        {
            if (page is NavigationPage)
                return;

            Render(page);
            _shown.Add(page);
            Print("== " + (page.Title ?? page.GetType().Name));
            foreach (string text in Texts(page))
                Print("   " + text);
        }

        /// <summary>
        /// What a renderer does for each element of a page: enables it and takes its focus requests.
        /// </summary>
        private void Render(Element element)
        {
            if (element is VisualElement visual && _rendered.Add(visual))
            {
                visual.IsPlatformEnabled = true;
                visual.FocusChangeRequested += (sender, e) =>
                {
                    if (e.Focus && _focused != visual)
                    {
                        _focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                        _focused = visual;
                    }
                    visual.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
                    e.Result = true;
                };
            }

            foreach (Element child in Children(element))
                Render(child);
        }

        private void Print(string line)
        {
            lock (_lines)
                _lines.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// The phone's one main thread: runs what is posted to it, in order.
        /// </summary>
        public class MainLoop : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

            public Thread Thread { get; private set; }

            public override void Post(SendOrPostCallback callback, object state) => _queue.Add(() => callback(state));

            public override void Send(SendOrPostCallback callback, object state)
            {
                if (Thread.CurrentThread == Thread)
                {
                    callback(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    Post(_ => { try { callback(state); } finally { done.Set(); } }, null);
                    done.Wait();
                }
            }

            public void Run()
            {
                Thread = Thread.CurrentThread;
                SetSynchronizationContext(this);
                foreach (Action action in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Fout op de hoofdthread: " + ex);
                    }
                }
            }
        }

        private class PlatformServices : IPlatformServices
        {
            private readonly MainLoop _loop;

            public PlatformServices(MainLoop loop) => _loop = loop;

            public bool IsInvokeRequired => Thread.CurrentThread != _loop.Thread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme =>
                Environment.GetEnvironmentVariable("SALONPORTAL_THEME") == "Dark" ? OSAppTheme.Dark : OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => _loop.Post(_ => action(), null);

            /// <summary>
            /// The ticker reports system animations as disabled, unlike a device with animations
            /// on.
            /// </summary>
            public Ticker CreateTicker() => new AnimationsOff();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            /// <summary>
            /// string.GetHashCode is randomized per process on .NET Core, so these hashes differ
            /// between runs. GetMD5Hash gives the same value, not an MD5 digest as on Android.
            /// </summary>
            public string GetHash(string input) => input.GetHashCode().ToString("x");

            public string GetMD5Hash(string input) => GetHash(input);

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 12 : size == NamedSize.Large ? 20 : 14;

            /// <summary>
            /// Every name gives Color.Default here, whatever the name.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                new System.Net.Http.HttpClient().GetStreamAsync(uri);

            /// <summary>
            /// This throws for every call, whereas on a device it returns the app's isolated
            /// storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>
            /// The URI is only printed; no browser or other app opens.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("Open " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => _loop.Post(__ =>
                {
                    if (!callback())
                        timer.Dispose();
                }, null), null, interval, interval);
            }

            public void QuitApplication() => Environment.Exit(0);

            /// <summary>
            /// Every view measures 0 by 0 here, unlike real renderers, which measure their native
            /// controls.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(0, 0));
        }

        private class AnimationsOff : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer() { }

            protected override void DisableTimer() { }
        }

        private class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        private class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// This gives an empty dictionary, without the Device.Styles entries such as the title
            /// and body styles that the platforms supply.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
