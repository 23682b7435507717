/*
 * Page whose only logic is an eye label that shows or hides the password entry.
 */
using System;
using Xamarin.Forms;

namespace MyAdsPoster.Views
{
    public partial class DeleteAccount : ContentPage
    {
        public DeleteAccount()
        {
            InitializeComponent();
        }

        private void lblEyeTap_Tapped(object sender, EventArgs e)
        {
            // The label colour holds the state; any colour but black, even an unset one, switches
            // to hidden.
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
}
