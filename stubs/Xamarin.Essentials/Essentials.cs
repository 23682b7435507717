// Stand-in for Xamarin.Essentials (the device): only the members the app calls. The network is
// always up, secure storage is a file under the app data folder, the gallery is the user's
// Pictures folder, and browser, launcher and share print what they were asked to open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SkiaSharp;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "appdata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    /// <summary>
    /// Keeps each key on a line of its own, "key=Base64(value)", in one file.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object fileLock = new object();
        static string StorePath => Path.Combine(FileSystem.AppDataDirectory, "securestorage");

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(StorePath))
            {
                foreach (var line in File.ReadAllLines(StorePath))
                {
                    int eq = line.IndexOf('=');
                    values[line.Substring(0, eq)] = Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(eq + 1)));
                }
            }
            return values;
        }

        public static Task<string> GetAsync(string key)
        {
            lock (fileLock)
            {
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (fileLock)
            {
                var values = Read();
                values[key] = value;
                // Values are only Base64-encoded, not encrypted; Xamarin.Essentials encrypts them
                // with a key from the Android keystore.
                File.WriteAllLines(StorePath, values.Select(v => v.Key + "=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(v.Value))));
            }
            return Task.CompletedTask;
        }
    }

    public enum DisplayOrientation { Unknown, Portrait, Landscape }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo) => DisplayInfo = displayInfo;
        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Fixed portrait 1080 by 1920 at density 2.75, where Essentials reads the real display;
        /// MainDisplayInfoChanged is never raised.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 2.75, DisplayOrientation.Portrait);
        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android => new DevicePlatform("Android");
        public override string ToString() => name;
    }

    public struct DeviceIdiom
    {
        readonly string name;
        DeviceIdiom(string name) => this.name = name;
        public static DeviceIdiom Phone => new DeviceIdiom("Phone");
        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Fixed values; Essentials reads them from the device's build information.
        /// </summary>
        public static string Model => "Phone";
        public static string Manufacturer => "Stand-in";
        public static string Name => Environment.MachineName;
        public static string VersionString => "11";
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public static class VersionTracking
    {
        /// <summary>
        /// Nothing is recorded between launches, so each launch counts as the first ever;
        /// Essentials keeps this history in preferences.
        /// </summary>
        public static bool IsFirstLaunchEver => true;
        public static bool IsFirstLaunchForCurrentVersion => true;
        public static bool IsFirstLaunchForCurrentBuild => true;
        public static string CurrentVersion => "1.0";
        public static string CurrentBuild => "1";
        public static string PreviousVersion => null;
        public static string PreviousBuild => null;
        public static string FirstInstalledVersion => CurrentVersion;
        public static string FirstInstalledBuild => CurrentBuild;
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("[browser] " + uri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[launcher] " + uri);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine("[share] " + request.Title + " " + request.Uri);
            return Task.CompletedTask;
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
        public string FileName => Path.GetFileName(FullPath);
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// The gallery is the user's Pictures folder; a pick takes its newest image, and an empty
    /// gallery is a cancelled pick.
    /// </summary>
    public static class MediaPicker
    {
        public static string GalleryDirectory => Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify);

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            var dir = new DirectoryInfo(GalleryDirectory);
            var newest = dir.Exists ? dir.GetFiles().Where(f => new[] { ".png", ".jpg", ".jpeg" }.Contains(f.Extension.ToLowerInvariant()))
                .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
            return Task.FromResult(newest == null ? null : new FileResult(newest.FullName));
        }
    }

    public class ScreenshotResult
    {
        internal ScreenshotResult(int width, int height)
        {
            Width = width;
            Height = height;
        }
        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Nothing is rendered on this phone, so the screen is a blank white PNG.
        /// </summary>
        public Task<Stream> OpenReadAsync()
        {
            using (var bitmap = new SKBitmap(Width, Height))
            {
                bitmap.Erase(SKColors.White);
                return Task.FromResult<Stream>(new MemoryStream(bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray()));
            }
        }
    }

    public static class Screenshot
    {
        public static bool IsCaptureSupported => true;

        public static Task<ScreenshotResult> CaptureAsync() =>
            Task.FromResult(new ScreenshotResult((int)DeviceDisplay.MainDisplayInfo.Width, (int)DeviceDisplay.MainDisplayInfo.Height));
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        /// <summary>
        /// Granted at once without asking; Essentials shows the system prompt and can return
        /// Denied.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            Task.FromResult(PermissionStatus.Granted);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
