// Stand-in for Xamarin.MediaGallery (namespace NativeMedia): saving writes the file into the
// gallery, the user's Pictures folder that the Xamarin.Essentials stand-in picks from.
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace NativeMedia
{
    public enum MediaFileType { Image, Video }

    public class SaveMediaPermission : Permissions.BasePermission
    {
    }

    public static class MediaGallery
    {
        public static async Task SaveAsync(MediaFileType type, Stream fileStream, string fileName)
        {
            Directory.CreateDirectory(MediaPicker.GalleryDirectory);
            using (var file = File.Create(Path.Combine(MediaPicker.GalleryDirectory, fileName)))
            {
                await fileStream.CopyToAsync(file);
            }
        }
    }
}
