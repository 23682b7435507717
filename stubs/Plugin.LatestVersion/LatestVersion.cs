// Stand-in for Plugin.LatestVersion (Xam.Plugin.LatestVersion): an app store that knows only the
// installed version.
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Plugin.LatestVersion
{
    public interface ILatestVersion
    {
        string InstalledVersionNumber { get; }
        Task<string> GetLatestVersionNumber();
        Task<bool> IsUsingLatestVersion();
        Task OpenAppInStore();
    }

    public static class CrossLatestVersion
    {
        public static ILatestVersion Current { get; } = new InstalledOnlyStore();

        class InstalledOnlyStore : ILatestVersion
        {
            public string InstalledVersionNumber => VersionTracking.CurrentVersion;

            /// <summary>
            /// Returns the installed version, not the store's, so IsUsingLatestVersion is always
            /// true.
            /// </summary>
            public Task<string> GetLatestVersionNumber() => Task.FromResult(InstalledVersionNumber);

            public async Task<bool> IsUsingLatestVersion() => await GetLatestVersionNumber() == InstalledVersionNumber;

            public Task OpenAppInStore() => Launcher.OpenAsync("market://details?id=installed.app");
        }
    }
}
