/*
 * Fades in a splash image over four seconds, then makes Login the root of a new navigation stack;
 * a version check can send the user to the store.
 */
using System;
using MyAdsPoster.Controllers;
using Plugin.LatestVersion;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Splash : ContentPage
    {
        public Splash()
        {
            InitializeComponent();
            // Animate is async void, so the constructor returns before the fade ends and the page
            // swap happens later.
            Animate();
        }

        private async void CheckVersion()
        {
            await CrossLatestVersion.Current.GetLatestVersionNumber();
            var i = CrossLatestVersion.Current.InstalledVersionNumber;
            var _responseId = await CrossLatestVersion.Current.IsUsingLatestVersion();
            // The alert is awaited, so the store opens only after the user taps Ok.
            if (_responseId == false)
            {
                await DisplayAlert("Version Check", "Your application require an latest version of Update!", "Ok");
                await CrossLatestVersion.Current.OpenAppInStore();
            }
        }
        private async void Animate()
        {

            imgSplash.Opacity = 0;
            await imgSplash.FadeTo(1, 4000);
            // Replacing MainPage rather than pushing leaves the splash out of the back stack.
            Application.Current.MainPage = new NavigationPage(new Login());

        }
    }

}
