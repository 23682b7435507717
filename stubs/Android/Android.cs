// Stand-in for the phone's side of Mono.Android: only the Android types the head uses, and the
// launcher that starts the activity marked MainLauncher as the phone does.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// The ids in Resource.Designer.cs need no update: there is no resource package here.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Content
{
    public class ContentResolver
    {
    }

    public class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }
}

namespace Android.Provider
{
    using Android.Content;

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The only setting kept is the Android id: 16 hex digits, stable for this machine.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                using (var sha = SHA256.Create())
                {
                    return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(seed)).Take(8).Select(b => b.ToString("x2")));
                }
            }
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public static class Application
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.Context = this;
        }

        protected virtual void OnStart()
        {
        }

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void Start() => OnStart();
    }

    /// <summary>
    /// What the phone does when its app is tapped: creates the activity marked MainLauncher and
    /// starts it, on the main thread.
    /// </summary>
    public static class ActivityThread
    {
        public static Activity Launch(Assembly head)
        {
            Type main = head.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Activity activity = null;
            Xamarin.Forms.Platform.Android.MainLooper.Invoke(() =>
            {
                activity = (Activity)Activator.CreateInstance(main);
                activity.Create(null);
                activity.Start();
            });
            return activity;
        }
    }
}
