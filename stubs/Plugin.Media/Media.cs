// Stand-in for Plugin.Media (Xam.Plugin.Media): a pick takes the newest photo of the gallery that
// the Xamarin.Essentials stand-in keeps.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Media.Abstractions
{
    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new GalleryMedia();

        class GalleryMedia : IMedia
        {
            /// <summary>
            /// Options are ignored; Plugin.Media would apply CompressionQuality to the picked
            /// photo.
            /// </summary>
            public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                var file = await MediaPicker.PickPhotoAsync();
                return file == null ? null : new MediaFile(file.FullPath);
            }
        }
    }
}
