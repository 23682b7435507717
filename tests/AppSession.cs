using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using AdsMarket;
using Braneno.Droid;
using MyAdsPoster.Controllers;
using Newtonsoft.Json;
using SkiaSharp;
using Xamarin.Forms;

namespace MyAdsPoster.Tests
{
    /// <summary>
    /// One run of the app as the phone starts it, with its own HOME, against a fresh server
    /// replacement; reads the console and answers dialogs as a person would.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public readonly Market Market;
        readonly ConsoleLog log = new ConsoleLog();
        readonly Answers answers = new Answers();
        public readonly string Home;

        /// <summary>
        /// The app's static state starts anew, as in a new process on the phone.
        /// </summary>
        public AppSession()
        {
            Home = Path.Combine(Path.GetTempPath(), "myadsposter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Console.SetOut(log);
            Console.SetIn(answers);
            DBController.shopdata = new Models.ShopData();
            DBController.RegKey = null;
            DBController.DeviceId = null;
            DBController.excellentDatas = null;
            DBController.CatgList = new ObservableCollection<Models.Catg>();
            DBController.SubCatgList = new ObservableCollection<Models.SubCatg>();
            DBController.ChildCatgList = new ObservableCollection<Models.ChildCatg>();
            DBController.LiKarList = new ObservableCollection<Models.LiKarObj>();
            DBController.ShopSubCatgList = new ObservableCollection<Models.SubCatg>();
            DBController.ShopLiKarList = new ObservableCollection<Models.LiKarObj>();
            DBController.DivisionList = new ObservableCollection<Models.DivisionObj>();
            Market = Market.Start("http://127.0.0.1:0");
            DBController.Host = Market.Address;
            Restart();
        }

        /// <summary>
        /// Starts the app again on this phone, as after closing it.
        /// </summary>
        public void Restart()
        {
            Android.App.ActivityThread.Launch(typeof(MainActivity).Assembly);
            WaitFor("[page] Login");
        }

        public void Dispose()
        {
            answers.End();
            Market.Stop();
        }

        public static string DeviceId => Android.Provider.Settings.Secure.GetString(null, Android.Provider.Settings.Secure.AndroidId);

        /// <summary>
        /// Waits for the next console line, after the last one found, that holds the text.
        /// </summary>
        public string WaitFor(string text, int seconds = 20) => log.WaitFor(text, seconds);

        public bool Printed(string text) => log.Contains(text);

        public void Answer(string line) => answers.Add(line);

        public string Sms(string phone) => WaitFor("[sms] " + phone + " ").Split(' ').Last();

        public static void WaitUntil(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("condition not met");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The page on top, read on the main thread, where the app pushes and pops its pages.
        /// </summary>
        public Page Current => Read(() =>
        {
            var app = Application.Current;
            var modals = app.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals.Last() : ((NavigationPage)app.MainPage).CurrentPage;
        });

        public T WaitForPage<T>() where T : Page
        {
            WaitUntil(() => Current is T);
            return (T)Current;
        }

        public static IEnumerable<Element> Visible(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren)
                if (!(child is VisualElement v) || v.IsVisible)
                    foreach (var e in Visible(child))
                        yield return e;
        }

        public T Find<T>(Func<T, bool> match = null) where T : Element =>
            Read(() => Visible(Current).OfType<T>().First(e => match == null || match(e)));

        /// <summary>
        /// The control of type T in the same row as the label that shows the text.
        /// </summary>
        public T Beside<T>(string label) where T : Element
        {
            Element row = Find<Label>(l => l.Text == label).Parent;
            return Read(() => Visible(row).OfType<T>().First());
        }

        /// <summary>
        /// A person's touch arrives on the phone's main thread.
        /// </summary>
        public static void OnMain(Action touch) => Xamarin.Forms.Platform.Android.MainLooper.Invoke(touch);

        /// <summary>
        /// Reads the pages on the main thread, so that they do not change while they are read.
        /// </summary>
        public static T Read<T>(Func<T> read)
        {
            T value = default(T);
            OnMain(() => value = read());
            return value;
        }

        public void Click(string text)
        {
            var button = Find<Button>(b => b.Text == text);
            WaitUntil(() => button.IsEnabled);
            OnMain(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>
        /// Types into the entry with that placeholder, or else the one beside that label.
        /// </summary>
        public void Type(string placeholderOrLabel, string text)
        {
            var entry = Read(() => Visible(Current).OfType<Entry>().FirstOrDefault(e => e.Placeholder == placeholderOrLabel)) ?? Beside<Entry>(placeholderOrLabel);
            OnMain(() => entry.Text = text);
        }

        public static void Tap(View view) => OnMain(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));

        public void Tap(string text) =>
            Tap(Read(() => Visible(Current).OfType<View>().First(v => v.GestureRecognizers.Count > 0 && Visible(v).OfType<Label>().Any(l => l.Text == text || l.FormattedText?.ToString().Contains(text) == true))));

        public void Pick(string label, string choice)
        {
            var picker = Beside<Picker>(label);
            WaitUntil(() => picker.Items.Contains(choice));
            OnMain(() => picker.SelectedIndex = picker.Items.IndexOf(choice));
        }

        /// <summary>
        /// Puts a photo of the given size into the gallery, as the newest picture.
        /// </summary>
        public string AddPhoto(int width = 800, int height = 600)
        {
            string dir = Path.Combine(Home, "Pictures");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.OrangeRed);
                File.WriteAllBytes(path, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddSeconds(Directory.GetFiles(dir).Length));
            return path;
        }

        /// <summary>
        /// Puts a new photo into the gallery, taps the photo area (the first T that takes taps)
        /// and waits until the page has picked it.
        /// </summary>
        public void PickPhoto<T>(Func<bool> picked) where T : View
        {
            AddPhoto();
            Tap(Find<T>(v => v.GestureRecognizers.Count > 0));
            WaitUntil(picked);
        }

        /// <summary>
        /// A shop that registered on this phone earlier, made through the server's own API.
        /// </summary>
        public void SeedShop(string phone, string password, string device = null)
        {
            Post("/get/otp", new { phone });
            string otp = Sms(phone);
            var logo = Convert.ToBase64String(File.ReadAllBytes(AddPhoto(10, 10)));
            Post("/shop/register", new
            {
                name = "Shop " + phone, shop_category = "Shoes", phone, address = "1 Main Road", type_id = "1", division_id = "1",
                township_id = "2", logo, password, otp, android_id = device ?? DeviceId, is_restaurant = "0"
            });
        }

        public string Post(string path, object body)
        {
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                return client.PostAsync(Market.Address + path, content).Result.Content.ReadAsStringAsync().Result;
            }
        }

        public void LogIn(string phone, string password)
        {
            WaitForPage<Views.Login>();
            Type("Enter Phone Number", phone);
            Type("Password", password);
            Click("Login");
        }

        /// <summary>
        /// Logs in and waits for the home page and the shop's data.
        /// </summary>
        public Views.MainPage LogInHome(string phone, string password)
        {
            LogIn(phone, password);
            var home = WaitForPage<Views.MainPage>();
            WaitUntil(() => DBController.shopdata.rkey == phone);
            return home;
        }

        class ConsoleLog : TextWriter
        {
            readonly StringBuilder text = new StringBuilder();
            int searchFrom;

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value) => Write(value.ToString());

            public override void Write(string value)
            {
                lock (text)
                {
                    text.Append(value);
                    Monitor.PulseAll(text);
                }
            }

            public bool Contains(string needle)
            {
                lock (text)
                {
                    return text.ToString().Contains(needle);
                }
            }

            public string WaitFor(string needle, int seconds)
            {
                var end = DateTime.Now.AddSeconds(seconds);
                lock (text)
                {
                    while (true)
                    {
                        string all = text.ToString();
                        int at = all.IndexOf(needle, searchFrom, StringComparison.Ordinal);
                        int lineEnd = at < 0 ? -1 : all.IndexOf('\n', at);
                        if (lineEnd >= 0)
                        {
                            searchFrom = lineEnd + 1;
                            int lineStart = all.LastIndexOf('\n', at) + 1;
                            return all.Substring(lineStart, lineEnd - lineStart);
                        }
                        if (!Monitor.Wait(text, end - DateTime.Now > TimeSpan.Zero ? end - DateTime.Now : TimeSpan.Zero))
                            throw new TimeoutException("no \"" + needle + "\" on the console after:\n" + all.Substring(searchFrom));
                    }
                }
            }
        }

        class Answers : TextReader
        {
            readonly BlockingCollection<string> lines = new BlockingCollection<string>();

            public void Add(string line) => lines.Add(line);

            public void End() => lines.CompleteAdding();

            public override string ReadLine() => lines.TryTake(out var line, Timeout.Infinite) ? line : null;
        }
    }
}
