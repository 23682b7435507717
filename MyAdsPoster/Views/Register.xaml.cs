/*
 * Code-behind for a registration page whose two tap handlers each toggle whether one password
 * entry shows its text, using the matching eye label's color as the on/off state.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Register : ContentPage
    {
        public Register()
        {
            InitializeComponent();
        }

        void lblEyeTap_Tapped(object sender, EventArgs e)
        {
            // Black means the text is masked, so a tap turns the label green and reveals it; any
            // other color masks it again and resets to black.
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

        void lblCEyeTap_Tapped(object sender, EventArgs e)
        {
            // The same toggle for the confirmation entry, with its own label, so each field's
            // visibility changes on its own.
            if (lblCEye.TextColor == Color.Black)
            {
                lblCEye.TextColor = Color.Green;
                txtCPwd.IsPassword = false;
            }
            else
            {
                lblCEye.TextColor = Color.Black;
                txtCPwd.IsPassword = true;
            }
        }
    }
}
