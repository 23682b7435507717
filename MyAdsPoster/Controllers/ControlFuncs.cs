/*
 * Collects static helpers used across the app: random ids, a beep, stream and web downloads to
 * bytes, key-value storage in the platform secure store, sharing, relative-time text, version
 * tracking and device details. The methods share no state; each reads Xamarin.Essentials or the
 * audio plugin at call time. Web downloads build their URL from DBController.Host. Some failures
 * are caught here: ImgstringToByte shows an alert and returns null, and GetInfo returns an empty
 * string.
 */
using System;
using System.Collections.Generic;

using MyAdsPoster.Models;

using Plugin.SimpleAudioPlayer;

using System.IO;
using System.Net;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace MyAdsPoster.Controllers
{
    public class ControlFuncs
    {
        /// <summary>
        /// Returns a new random GUID in the default hyphenated 36-character form, a different value
        /// on each call.
        /// </summary>
        public static string GetUUID()
        {
            return Guid.NewGuid().ToString();
        }
        public static void PlayAudio()
        {
            // Current is one shared player, so each call loads beep.mp3 into it again before
            // playing.
            var player = CrossSimpleAudioPlayer.Current;
            player.Load("beep.mp3");
            player.Play();
        }
        /// <summary>
        /// Reads the stream to its end and closes it.
        /// </summary>
        public static byte[] ConvertStreamtoBytes(Stream input)
        {
            using (input)
            using (var ms = new System.IO.MemoryStream())
            {
                // Copies from the stream's current position, so bytes already read before the call
                // are left out.
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static byte[] ImgstringToByte(string path)
        {
            try
            {
                // Host and path are joined with one slash, so "img/a.jpg" becomes Host +
                // "/img/a.jpg"; a path starting with a slash would give two.
                string uri = DBController.Host + "/" + path;
                WebClient client = new WebClient();
                // DownloadData blocks until the whole body has arrived and throws on a failed or
                // non-success response, which lands in the catch.
                return client.DownloadData(uri);
            }
            catch (Exception e)
            {
                // The alert is not awaited, so null returns at once while it shows; callers must
                // check for null.
                Application.Current.MainPage.DisplayAlert("Problem", e.Message, "OK");
                return null;
            }
        }

        /// <summary>
        /// async void, so callers cannot await it: the write may still be pending when it returns,
        /// and any failure is swallowed.
        /// </summary>
        public async static void SaveInfo(string key, string value)
        {
            try
            {
                await SecureStorage.SetAsync(key, value);

            }
            catch { }
        }
        public async static Task<string> GetInfo(string key)
        {
            string value = "";
            try
            {
                var data = await SecureStorage.GetAsync(key);
                // A missing key gives null data, and ToString then throws; the catch leaves value
                // as the empty string, as it does for any other failure.
                value = data.ToString();

            }
            catch { }
            return value;
        }
        public static async Task ShareUri(string uri, string text)
        {
            // text becomes the share dialog's title; the uri is what gets shared.
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = text
            });
        }

        /// <summary>
        /// Formats the time since dt as English text, with span measured against local time, so dt
        /// should be local too. Counts are whole units passed, so 59.7 minutes is "59 minutes ago".
        /// </summary>
        public static string GetPeriod(DateTime dt)
        {
            string time = "";
            TimeSpan span = DateTime.Now - dt;
            // Worked cases: 90 s gives " 1 minute ago" with a leading space, as do the hour and
            // day singulars; 20 days gives 20/7 = 2.86, cut to "2 weeks ago"; 100 days gives
            // 100/30 = 3.33, "3 months ago"; 400 days gives "a year ago".
            if (span.TotalSeconds < 60)
                time = ((int)span.TotalSeconds).ToString() + " seconds ago" ;
            else if (span.TotalSeconds >= 60 && span.TotalSeconds < 120)
                time = " 1 minute ago";
            else if (span.TotalMinutes < 60)
                time = ((int)span.TotalMinutes).ToString() + " minutes ago";
            else if (span.TotalMinutes >= 60 && span.TotalMinutes < 120)
                time = " 1 hour ago";
            else if (span.TotalHours < 24)
                time = ((int)span.TotalHours).ToString() + " hours ago";
            else if (span.TotalHours >= 24 && span.TotalHours < 48)
                time = " 1 day ago";
            else if (span.TotalDays < 7)
                time = ((int)span.TotalDays).ToString() + " days ago";
            else if (span.TotalDays >= 7 && span.TotalDays < 14)
                time = "1 week ago";
            else if (span.TotalDays >= 14 && span.TotalDays < 28)
                time = ((int)(span.TotalDays / 7)).ToString() + " weeks ago";
            else if (span.TotalDays >= 28 && span.TotalDays < 60)
                time = "1 month ago";
            else if (span.TotalDays >= 60 && span.TotalDays < 365)
                time = ((int)(span.TotalDays / 30)).ToString() + " months ago";
            else if (span.TotalDays >= 365 && span.TotalDays < 425)
                time = "a year ago";
            else if (span.TotalDays >= 425)
                time = "years ago";
            return time;
        }

        public static string[] CheckVersions()
        {
            // VersionTracking reports meaningful values only after VersionTracking.Track has been
            // called at startup.
            var isFirstLaunchEver = VersionTracking.IsFirstLaunchEver;
            var isFirstLaunchCurrentVersion = VersionTracking.IsFirstLaunchForCurrentVersion;
            var isFirstLaunchCurrentBuild = VersionTracking.IsFirstLaunchForCurrentBuild;
            var currentVersion = VersionTracking.CurrentVersion;
            var currentBuild = VersionTracking.CurrentBuild;
            var previousVersion = VersionTracking.PreviousVersion;
            var previousBuild = VersionTracking.PreviousBuild;
            var firstInstalledVersion = VersionTracking.FirstInstalledVersion;
            var firstInstalledBuild = VersionTracking.FirstInstalledBuild;

            // Order is the contract: indexes 0 to 2 are the first-launch flags as "True" or
            // "False", 3 and 4 the current version and build, 5 and 6 the previous ones, 7 and 8
            // the first installed ones.
            string[] mydata = new string[] { isFirstLaunchEver.ToString(),
                isFirstLaunchCurrentVersion.ToString(),
                isFirstLaunchCurrentBuild.ToString(),
                currentVersion,currentBuild,previousVersion,previousBuild,
                firstInstalledVersion,firstInstalledBuild};

            return mydata;
        }

        public static DeviceInfoObj GetDeviceInfomation()
        {

            // DeviceId is a fresh GUID on each call, so it does not identify the device across
            // calls; Platform, Idiom and DeviceType are turned into their names, such as "Android"
            // or "Phone".
            DeviceInfoObj obj = new DeviceInfoObj
            {
                DeviceId = GetUUID(),
                DeviceModel = DeviceInfo.Model,
                Manufacturer = DeviceInfo.Manufacturer,
                DeviceName = DeviceInfo.Name,
                OSVersion = DeviceInfo.VersionString,
                Platform = DeviceInfo.Platform.ToString(),
                Idiom = DeviceInfo.Idiom.ToString(),
                DeviceType = DeviceInfo.DeviceType.ToString(),
            };
            return obj;
        }
    }



    /// <summary>
    /// Adds nothing to Entry; it gives a separate type that can be targeted apart from plain Entry.
    /// </summary>
    public class CustomEntry : Entry
    {

    }
    /// <summary>
    /// Adds nothing to Editor; it only gives a distinct type.
    /// </summary>
    public class CustomEditor : Editor
    {

    }

    /// <summary>
    /// Adds nothing to Picker; it only gives a distinct type.
    /// </summary>
    public class CustomPicker : Picker
    {

    }

}
