// Stand-in for the Xamarin.Forms Android platform (Forms.Init, FormsAppCompatActivity). It
// renders nothing; it does the platform's other work so the app's own code runs unchanged: the
// platform services, the page lifecycle as a phone sends it, and alerts and prompts on the console,
// answered from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.PhoneDeviceInfo();
            // Always Phone; Xamarin.Forms on Android picks Tablet instead when the screen's
            // smallest width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        Page shownMainPage;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Dialogs.Listen();
            application.PageAppearing += (sender, page) =>
            {
                if (!(page is IPageContainer<Page>))
                    Console.WriteLine("[page] " + page.GetType().Name);
            };
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    ShowMainPage();
            };
            application.ModalPushed += (sender, e) =>
            {
                var stack = application.MainPage.Navigation.ModalStack;
                Disappear(stack.Count > 1 ? stack[stack.Count - 2] : application.MainPage);
                Appear(e.Modal);
            };
            application.ModalPopped += (sender, e) =>
            {
                Disappear(e.Modal);
                var stack = application.MainPage.Navigation.ModalStack;
                Appear(stack.Count > 0 ? stack[stack.Count - 1] : application.MainPage);
            };
            ShowMainPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
            application.SendStart();
        }

        void ShowMainPage()
        {
            if (shownMainPage != null)
                Disappear(shownMainPage);
            shownMainPage = application.MainPage;
            if (shownMainPage is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    Disappear(stack[stack.Count - 2]);
                    Appear(e.Page);
                };
                navigation.Popped += (sender, e) =>
                {
                    Disappear(e.Page);
                    Appear(navigation.CurrentPage);
                };
                navigation.PoppedToRoot += (sender, e) =>
                {
                    foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages)
                        Disappear(page);
                    Appear(navigation.CurrentPage);
                };
            }
            Appear(shownMainPage);
        }

        static void Appear(Page page)
        {
            page.IsPlatformEnabled = true;
            if (page is NavigationPage navigation)
                navigation.CurrentPage.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        static void Disappear(Page page) => page.SendDisappearing();
    }

    /// <summary>
    /// Alerts and prompts print on the console. A one-button alert is dismissed at once; a
    /// two-button alert reads a line ("y" or its accept text accepts), a prompt takes the line as
    /// its answer, and the end of input cancels. Lines are read on another thread, so the tap that
    /// raised the dialog returns at once.
    /// </summary>
    static class Dialogs
    {
        static readonly object inputLock = new object();
        static bool listening;

        internal static void Listen()
        {
            if (listening)
                return;
            listening = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Dialogs), Page.AlertSignalName, (page, alert) =>
            {
                var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToArray();
                Console.WriteLine("[alert] " + alert.Title + " | " + OneLine(alert.Message) + " | " + string.Join(" / ", buttons));
                if (buttons.Length < 2)
                {
                    alert.SetResult(false);
                    return;
                }
                ReadLine(line => alert.SetResult(line != null && (line.Trim() == "y" || line.Trim() == alert.Accept)));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(typeof(Dialogs), Page.PromptSignalName, (page, prompt) =>
            {
                Console.WriteLine("[prompt] " + prompt.Title + " | " + OneLine(prompt.Message));
                ReadLine(line => prompt.SetResult(line?.Trim()));
            });
        }

        static string OneLine(string text) => text?.Replace("\r", "").Replace("\n", " ");

        static void ReadLine(Action<string> answer)
        {
            Task.Run(() =>
            {
                string line;
                lock (inputLock)
                {
                    line = Console.In.ReadLine();
                }
                answer(line);
            });
        }
    }

    /// <summary>
    /// The phone's main thread: a queue of work run in order on one thread, whose
    /// SynchronizationContext brings the app's awaits back to it, as on a phone.
    /// </summary>
    public static class MainLooper
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = StartThread();

        class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        }

        static Thread StartThread()
        {
            var looper = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new LooperContext());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            looper.Start();
            return looper;
        }

        public static bool IsMainThread => Thread.CurrentThread == thread;

        public static void Post(Action action) => queue.Add(action);

        /// <summary>
        /// Runs the work on the main thread and waits for it, as a tap or a launch does.
        /// </summary>
        public static void Invoke(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            var done = new TaskCompletionSource<bool>();
            queue.Add(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            done.Task.GetAwaiter().GetResult();
        }
    }

    class AndroidTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() =>
            timer = new Timer(_ => MainLooper.Post(() => SendSignals()), null, 0, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLooper.IsMainThread;

        /// <summary>
        /// Fixed at Light; Xamarin.Forms reads the system's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        /// <summary>
        /// The loaded assemblies and all that they reference, so that runtime XAML finds the
        /// namespaces of assemblies the app has not touched yet.
        /// </summary>
        public Assembly[] GetAssemblies()
        {
            // Xamarin.Forms returns only the assemblies already loaded in the AppDomain; here,
            // referenced assemblies that fail to load with an IO or bad-image error are skipped.
            var found = new Dictionary<string, Assembly>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                found[assembly.FullName] = assembly;
            var pending = new Queue<Assembly>(found.Values);
            while (pending.Count > 0)
            {
                foreach (var name in pending.Dequeue().GetReferencedAssemblies())
                {
                    if (found.ContainsKey(name.FullName))
                        continue;
                    try
                    {
                        var assembly = Assembly.Load(name);
                        found[name.FullName] = assembly;
                        pending.Enqueue(assembly);
                    }
                    catch (Exception e) when (e is IOException || e is BadImageFormatException)
                    {
                    }
                }
            }
            return found.Values.ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                // A failed HTTP status still returns its body here, where Xamarin.Forms logs a
                // warning and returns null.
                var response = await client.GetAsync(uri, cancellationToken);
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync());
            }
        }

        /// <summary>
        /// Throws, where Xamarin.Forms returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("This phone keeps no isolated storage.");

        /// <summary>
        /// Only prints; Xamarin.Forms opens the URI with an Android view intent.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLooper.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Nothing is drawn, so every view measures as empty.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(Size.Zero);
    }

    class PhoneDeviceInfo : Internals.DeviceInfo
    {
        /// <summary>
        /// Fixed, where Xamarin.Forms reads the display metrics; the scaled size works out to 1080
        /// / 2.75 ≈ 392.7 by 1920 / 2.75 ≈ 698.2.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);

        public override double ScalingFactor => 2.75;
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty, so Device.Styles keys find no styles; Xamarin.Forms fills them from the Android
        /// theme.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
