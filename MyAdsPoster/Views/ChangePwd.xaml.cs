/*
 * Popup page in which each of three password entries has a tappable eye label that switches the
 * entry between masked and plain text. Each label's text color is the only record of its state:
 * black means masked and green means shown.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePwd : PopupPage
    {
        public ChangePwd()
        {
            InitializeComponent();
        }


        private void lblEyeTap_Tapped(object sender, EventArgs e)
        {
            // Any color other than black counts as "shown", so a label that starts in another
            // color masks its entry on the first tap.
            if (lblEye.TextColor == Color.Black)
            {
                lblEye.TextColor = Color.Green;
                txtOPwd.IsPassword = false;
            }
            else
            {
                lblEye.TextColor = Color.Black;
                txtOPwd.IsPassword = true;
            }
        }

        /// <summary>
        /// Same toggle as above, applied to the second entry and its own label.
        /// </summary>
        private void lblEyeNTap_Tapped(object sender, EventArgs e)
        {
            if (lblEyeN.TextColor == Color.Black)
            {
                lblEyeN.TextColor = Color.Green;
                txtNPwd.IsPassword = false;
            }
            else
            {
                lblEyeN.TextColor = Color.Black;
                txtNPwd.IsPassword = true;
            }
        }

        /// <summary>
        /// Same toggle again, for the third entry and its label.
        /// </summary>
        private void lblEyeNCTap_Tapped(object sender, EventArgs e)
        {
            if (lblEyeNC.TextColor == Color.Black)
            {
                lblEyeNC.TextColor = Color.Green;
                txtNCPwd.IsPassword = false;
            }
            else
            {
                lblEyeNC.TextColor = Color.Black;
                txtNCPwd.IsPassword = true;
            }
        }
    }
}
