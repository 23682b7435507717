using MyAdsPoster.Controllers;

[assembly: Xamarin.Forms.Dependency(typeof(Braneno.Droid.ServiceAndroidID))]
namespace Braneno.Droid
{
    /// <summary>
    /// The device id that login and registration send as android_id.
    /// </summary>
    public class ServiceAndroidID : IServiceAndroidID
    {
        public string GetAndroidID()
        {
            return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
        }
    }
}
