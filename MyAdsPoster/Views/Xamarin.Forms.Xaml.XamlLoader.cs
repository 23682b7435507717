#pragma warning disable 105
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Collections.Specialized;
using global::System.ComponentModel;
using global::System.Dynamic;
using global::System.Linq;
using global::System.Linq.Expressions;
using global::System.Text;
using global::System.Threading.Tasks;
using global::System.Windows.Input;
using global::System.Xml;
using global::Xamarin.Forms;
using global::Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views {
    public partial class DeleteAccount : global::Xamarin.Forms.ContentPage {
        
        public DeleteAccount() {
            // Builds the controls from DeleteAccount.xaml, including txtPwd and lblEye, so the tap
            // handler must not run before this.
            this.InitializeComponent();
        }
        
        private void lblEyeTap_Tapped(object sender, global::System.EventArgs e) {
            // The eye's colour doubles as the visibility state: black means masked, green means
            // shown. The XAML starts it black with IsPassword true, so any other starting colour
            // would make the first tap mask instead of reveal.
            if(this.lblEye.TextColor == global::Xamarin.Forms.Color.Black)
            {
            this.lblEye.TextColor = global::Xamarin.Forms.Color.Green;
            this.txtPwd.IsPassword = false;
            }
            else
            {
            this.lblEye.TextColor =  global::Xamarin.Forms.Color.Black;
            this.txtPwd.IsPassword = true;
            }
        }
    }
}
