/*
 * Code-behind for a page whose eye-label tap toggles the password field between masked and
 * visible, keeping that toggle state only in the label's text colour.
 */
using System;
using Rg.Plugins.Popup.Services;
using Plugin.SimpleAudioPlayer;
using Xamarin.Forms;

namespace MyAdsPoster.Views
{
    public partial class Deactivate : ContentPage
    {
        public Deactivate()
        {
            InitializeComponent();
        }
        void lblEyeTap_Tapped(object sender, EventArgs e)
        {
            // Black means masked; any other colour, green included, falls through to re-mask and
            // reset to black.
            if (lblEye.TextColor == Color.Black)
            {
                lblEye.TextColor =
                   Color.Green;
                txtPwd.IsPassword = false;
                return;
            }

            lblEye.TextColor = Color.Black;
            txtPwd.IsPassword = true;
        }
    }
}
