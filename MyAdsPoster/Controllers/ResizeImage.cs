using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(MyAdsPoster.Controllers.ResizeImage))]
namespace MyAdsPoster.Controllers
{
    /// <summary>
    /// Resizes picked photos for upload; every photo pick gets it from DependencyService.
    /// </summary>
    public class ResizeImage : IServiceImageResizer
    {
        /// <summary>
        /// Scales the image to exactly width by height and returns it as PNG.
        /// </summary>
        byte[] IServiceImageResizer.ResizeImage(byte[] imageData, float width, float height)
        {
            using (var original = SKBitmap.Decode(imageData))
            using (var resized = original.Resize(new SKImageInfo((int)width, (int)height), SKFilterQuality.High))
            using (var image = SKImage.FromBitmap(resized))
            {
                return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }
    }
}
