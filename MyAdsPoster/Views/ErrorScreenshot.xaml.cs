/*
 * Shows a popup with the device id and, on button press, captures the current screen and saves it
 * to the media gallery after asking for save permission. The click handler shows a success alert
 * only when the save completes, then closes the popup.
 */
using MyAdsPoster.Controllers;
using NativeMedia;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorScreenshot : PopupPage
    {
        public ErrorScreenshot()
        {
            InitializeComponent();
            // The id comes from DBController.DeviceId when the popup is built.
            txtId.Text = DBController.DeviceId;
        }



        async void Button_Clicked(object sender, EventArgs e)
        {
            if (await CaptureScreenshot())
                await Application.Current.MainPage.DisplayAlert("Screenshot Success!!", "Please check the screenshot in the gallery and send it to Bluepeak Helpdesk!", "OK");
            // Closes the popup whether the capture succeeded, was unsupported or lacked
            // permission.
            await PopupNavigation.Instance.PopAsync(true);

        }

        /// <summary>
        /// True once the screenshot is saved in the gallery.
        /// </summary>
        async Task<bool> CaptureScreenshot()
        {
            if (Screenshot.IsCaptureSupported)
            {
                var screenshot = await Screenshot.CaptureAsync();
                // The stream is read only if permission is granted.
                var stream = await screenshot.OpenReadAsync();
                var status = await Permissions.RequestAsync<SaveMediaPermission>();
                // If permission is refused nothing is saved, and the caller closes the popup
                // without reporting success.
                if (status != PermissionStatus.Granted)
                {
                    return false;
                }

                // Saves the image under a fixed file name.
                await MediaGallery.SaveAsync(MediaFileType.Image, stream, "ESellerScreenShot.png");
                return true;
            }
            // Returning false here means unsupported devices get no alert.
            return false;
        }
    }
}
