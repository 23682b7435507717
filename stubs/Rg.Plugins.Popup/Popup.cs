// Stand-in for Rg.Plugins.Popup: a PopupPage is a page, shown modally over the app's main page.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new ModalPopupNavigation();

        class ModalPopupNavigation : IPopupNavigation
        {
            /// <summary>
            /// Uses the Forms modal stack, which Rg.Plugins.Popup keeps its popups off.
            /// </summary>
            public Task PushAsync(PopupPage page, bool animate = true) =>
                Application.Current.MainPage.Navigation.PushModalAsync(page, animate);

            public Task PopAsync(bool animate = true) =>
                Application.Current.MainPage.Navigation.PopModalAsync(animate);
        }
    }
}
