// The phone platform's stand-in (see HOST.md): what an Android head would give Xamarin.Forms, so the app
// runs as it would on a phone: platform services, one main thread with its message loop, and the
// dialogs (alerts, action sheets, prompts) that a renderer would show. Program.cs draws the screen as text.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>The main thread's message loop; counts running async void handlers.</summary>
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread = Thread.CurrentThread;
        int pending;

        public bool IsMainThread => Thread.CurrentThread == thread;

        public Action<Exception> OnError = e => Console.WriteLine("[error] " + e);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            queue.Add(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref pending);

        public override void OperationCompleted() => Interlocked.Decrement(ref pending);

        public override SynchronizationContext CreateCopy() => this;

        void RunOne(Action a)
        {
            try { a(); }
            catch (Exception e) { OnError(e); }
        }

        /// <summary>Runs queued work until nothing is queued or running, stop() says so, or the time is up.</summary>
        public void RunUntilIdle(Func<bool> stop = null, int timeoutMs = 5000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < until)
            {
                while (queue.TryTake(out var a)) RunOne(a);
                if (stop?.Invoke() == true) return;
                if (Volatile.Read(ref pending) <= 0)
                {
                    // A short grace period catches continuations posted from other threads.
                    if (!queue.TryTake(out var late, 50)) return;
                    RunOne(late);
                    continue;
                }
                if (queue.TryTake(out var next, 20)) RunOne(next);
            }
        }
    }

    /// <summary>One dialog the app asked for; Answer gives the chosen button or text back to the app.</summary>
    public class Dialog
    {
        public string Title, Message;
        public List<string> Buttons = new List<string>();
        public Action<int, string> Answer;
    }

    class Ticks : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => Platform.Loop.Post(__ => SendSignals(), null), null, 0, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    class Services : IPlatformServices
    {
        public bool IsInvokeRequired => !Platform.Loop.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Platform.Loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new Ticks();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] would open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Platform.Loop.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }

        public void QuitApplication() => Environment.Exit(0);
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public static class Platform
    {
        public static MainLoop Loop { get; private set; }

        /// <summary>The dialogs the app opened that are not answered yet, oldest first.</summary>
        public static List<Dialog> Dialogs { get; } = new List<Dialog>();

        // MessagingCenter holds subscribers weakly: this keeps ours alive.
        static readonly object subscriber = new object();

        /// <summary>Makes the calling thread the main thread and gives Xamarin.Forms its platform, as a phone head does.</summary>
        public static void Init()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            Device.PlatformServices = new Services();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Dialogs.Clear();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) =>
            {
                var d = new Dialog { Title = a.Title, Message = a.Message };
                if (a.Accept != null) d.Buttons.Add(a.Accept);
                d.Buttons.Add(a.Cancel);
                d.Answer = (i, _) => a.SetResult(a.Accept != null && i == 0);
                Dialogs.Add(d);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) =>
            {
                var d = new Dialog { Title = a.Title };
                d.Buttons.AddRange(a.Buttons ?? Enumerable.Empty<string>());
                if (a.Destruction != null) d.Buttons.Add(a.Destruction);
                if (a.Cancel != null) d.Buttons.Add(a.Cancel);
                d.Answer = (i, _) => a.SetResult(d.Buttons[i]);
                Dialogs.Add(d);
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (p, a) =>
            {
                var d = new Dialog { Title = a.Title, Message = a.Message, Buttons = { a.Accept, a.Cancel } };
                d.Answer = (i, text) => a.SetResult(i == 0 ? text ?? "" : null);
                Dialogs.Add(d);
            });
        }

        /// <summary>Answers the oldest open dialog with button index (and text, for a prompt).</summary>
        public static void Answer(int button, string text = null)
        {
            var d = Dialogs[0];
            Dialogs.RemoveAt(0);
            d.Answer(button, text);
        }

        /// <summary>Answers the oldest open dialog with the button of that label.</summary>
        public static void Answer(string label) => Answer(Dialogs[0].Buttons.IndexOf(label));

        static List<Page> shown = new List<Page>();

        /// <summary>The pages on screen, outermost first: the top modal page (else MainPage), then each container's current page.</summary>
        public static List<Page> Chain(Application app)
        {
            var chain = new List<Page>();
            var page = app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            while (page != null)
            {
                chain.Add(page);
                page = page switch
                {
                    MasterDetailPage md => md.IsPresented ? md.Master : md.Detail,
                    IPageContainer<Page> container => container.CurrentPage,
                    _ => null,
                };
            }
            return chain;
        }

        /// <summary>
        /// Does what renderers do as pages come and go: sends Disappearing and Appearing, and enables the
        /// pages on screen so their dialogs are shown. Returns whether anything changed.
        /// </summary>
        public static bool Refresh(Application app)
        {
            var chain = Chain(app);
            foreach (var gone in shown.Where(p => !chain.Contains(p)).Reverse().ToList()) gone.SendDisappearing();
            var changed = !chain.SequenceEqual(shown);
            shown = chain;
            foreach (var page in chain)
            {
                page.IsPlatformEnabled = true;
                FinishScrolls(page);
                page.SendAppearing();
            }
            if (app.MainPage != null) app.MainPage.IsPlatformEnabled = true;
            return changed;
        }

        static readonly HashSet<ScrollView> scrolling = new HashSet<ScrollView>();

        /// <summary>A scroll view's renderer reports each requested scroll as done; this does it at once.</summary>
        static void FinishScrolls(Element e)
        {
            if (e is ScrollView sv && scrolling.Add(sv))
                ((IScrollViewController)sv).ScrollToRequested += (_, _) => ((IScrollViewController)sv).SendScrollFinished();
            foreach (var child in e.LogicalChildren) FinishScrolls(child);
        }

        /// <summary>Runs the app until it has settled: handlers done, pages refreshed, or a dialog waits.</summary>
        public static void Settle(Application app)
        {
            do Loop.RunUntilIdle(() => Dialogs.Count > 0);
            while (Refresh(app) && Dialogs.Count == 0);
            Loop.RunUntilIdle(() => Dialogs.Count > 0);
        }

        /// <summary>Starts the app as a phone head does.</summary>
        public static Application Start(Func<Application> create)
        {
            shown = new List<Page>();
            var app = create();
            Application.Current = app;
            app.SendStart();
            Settle(app);
            return app;
        }
    }
}
