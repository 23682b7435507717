/*
 * Code-behind for a login page with two alternative layouts. It shows the landscape or the
 * portrait grid to match the screen orientation, both at construction and after each display
 * change. It also lets the user reveal or hide the password in whichever grid is visible, using
 * the eye label's text color as the on/off state.
 */
using MyAdsPoster.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();

            // The initial orientation is read directly, because the event subscribed below fires
            // only on later display changes.
            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
            {
                GridLandscape.IsVisible = true;
                GridPortrait.IsVisible = false;
            }
            else
            {
                GridLandscape.IsVisible = false;
                GridPortrait.IsVisible = true;
            }
            DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
        }

        private void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // This repeats the constructor's check, so the visible grid follows rotation.
            if (e.DisplayInfo.Orientation == DisplayOrientation.Landscape)
            {
                GridLandscape.IsVisible = true;
                GridPortrait.IsVisible = false;
            }
            else
            {
                GridLandscape.IsVisible = false;
                GridPortrait.IsVisible = true;
            }
        }

        private void lblEyeTap_Tapped(object sender, EventArgs e)
        {

            // Each grid has its own eye label and password box, so the visible grid decides which
            // pair to toggle.
            if (GridLandscape.IsVisible)
            {
                // A black eye means the password is masked. A tap turns the eye green and unmasks
                // the text. Any color other than black is treated as unmasked, so the next tap
                // masks it again.
                if (lblEyeL.TextColor == Color.Black)
                {
                    lblEyeL.TextColor = Color.Green;
                    txtPwdL.IsPassword = false;
                }
                else
                {
                    lblEyeL.TextColor = Color.Black;
                    txtPwdL.IsPassword = true;
                }
            }
            else
            {
                if (lblEye.TextColor == Color.Black)
                {
                    lblEye.TextColor = Color.Green;
                    txtPwd.IsPassword = false;
                }
                else
                {
                    lblEye.TextColor = Color.Black;
                    txtPwd.IsPassword = true;
                }
            }

        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


    }
}
