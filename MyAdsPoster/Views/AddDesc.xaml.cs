/*
 * Shows the given description for editing; on OK it plays a sound, broadcasts the edited text
 * under "OnDescAdded", then pops back to the previous page.
 */
using MyAdsPoster.Controllers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddDesc : ContentPage
    {
        public AddDesc(string desc)
        {
            InitializeComponent();
            txtDesc.Text = desc;
        }

        private async void btnOk_Clicked(object sender, EventArgs e)
        {
            ControlFuncs.PlayAudio();
            // Only subscribers registered with sender type object and argument type string receive
            // this message.
            MessagingCenter.Send<object, string>(this, "OnDescAdded", txtDesc.Text);
            await Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
