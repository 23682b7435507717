/*
 * Declares platform-service contracts: reading the Android ID, and resizing image bytes to a given
 * width and height.
 */
using System;

namespace MyAdsPoster.Controllers
{
    public interface IServiceAndroidID
    {
        String GetAndroidID();
    }
    public interface IServiceImageResizer
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
