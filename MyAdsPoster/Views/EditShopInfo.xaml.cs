/*
 * A Xamarin.Forms page that only loads its XAML layout and adds no logic.
 */
using MyAdsPoster.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditShopInfo : ContentPage
    {
        public EditShopInfo()
        {
            // Builds the controls declared in XAML, which do not exist before this call.
            InitializeComponent();
        }
    }
}
