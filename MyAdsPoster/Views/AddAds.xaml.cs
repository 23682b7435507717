/*
 * A XAML page that broadcasts an "OnPost" message from the running App whenever it leaves the
 * screen.
 */
using MyAdsPoster.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAds : ContentPage
    {
        public AddAds()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Subscribers must register with App as sender type; the cast throws if
            // Application.Current is another type.
            MessagingCenter.Send((App)Application.Current, "OnPost");
        }
    }
}
