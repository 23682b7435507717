/*
 * Backs the settings page. Each command except CheckForUpdateCommand first calls
 * ControlFuncs.PlayAudio, then opens a page or popup, shares the shop link or shows contact
 * details. The checks read the shared DBController.shopdata and excellentDatas, so those must be
 * loaded before this view model is built or a command runs.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using MyAdsPoster.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyAdsPoster.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        bool _DeactivateVisible;
        /// <summary>
        /// Set once from is_activate in the constructor: "0" hides the deactivate option, and any
        /// other value, null included, shows it.
        /// </summary>
        public bool DeactivateVisible { get => _DeactivateVisible; set => _DeactivateVisible = value; }
        DBServices dbs = new DBServices();
        public SettingsViewModel()
        {
            if (DBController.shopdata.is_activate == "0")
            {
                DeactivateVisible = false;
            }
            else DeactivateVisible = true;

        }
        public Command GotoChangePwdCommand => new Command(() =>
        {
            ControlFuncs.PlayAudio();
            PopupNavigation.Instance.PushAsync(new ChangePwd(), true);
        });
        public Command GotoChangeShopInfoCommand => new Command(() =>
        {
            ControlFuncs.PlayAudio();
            Application.Current.MainPage.Navigation.PushAsync(new EditShopInfo());
        });
        public Command ShareShopLinkCommand => new Command(async () =>
        {
            ControlFuncs.PlayAudio();
            // Sharing needs both an activated account and an empty reason, so is_activate "1" with
            // a reason set is still refused.
            if (DBController.shopdata.is_activate == "0"||!String.IsNullOrEmpty(DBController.shopdata.reason))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Your account must be activated to use this feature!", "OK");
                return;
            }
            await ControlFuncs.ShareUri(DBController.shopdata.url, "Share shop link");
        });
        public Command GotoReportErrorCommand => new Command(async () =>
        {
            ControlFuncs.PlayAudio();
            await PopupNavigation.Instance.PushAsync(new ErrorScreenshot(), true);
        });
        public Command GotoContactUsCommand => new Command(() =>
        {
            ControlFuncs.PlayAudio();
            // Reads entries 3 and 5 of excellentDatas as phone and address, so the array must hold
            // at least six items or this throws.
            string conn = "Phone : " + DBController.excellentDatas[3].value.ToString() + "\n\n" + "Address : " + DBController.excellentDatas[5].value.ToString();
            Application.Current.MainPage.DisplayAlert("ဆက်သွယ်ရန်", conn, "OK");
        });
        public Command CheckForUpdateCommand => new Command(async () =>
        {
            await Launcher.OpenAsync("https://play.google.com/store/apps/details?id=com.excellent.eseller");
        });
        /// <summary>
        /// Fetches settings synchronously through Api_GetObj and replaces the shared excellentDatas
        /// array. On failure the old array stays and a warning shows the message.
        /// </summary>
        private async Task GetExDataFromAPI()
        {
            try
            {
                ApiCallExcellentData data = DBServices.Api_GetObj<ApiCallExcellentData>(DBController.UriGetAllSettings);
                DBController.excellentDatas = data.result;
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Warning!", ex.Message, "OK");
            }
        }
        public Command DeactivateCommand => new Command(async () =>
        {
            ControlFuncs.PlayAudio();
            // Yes pushes the Deactivate page and No returns without navigating;
            // DeleteAccountCommand below follows the same pattern.
            bool answer = await Application.Current.MainPage.DisplayAlert("Warning!", "Do you really want\nto deactivate your account?", "Yes", "No");
            if (answer) await Application.Current.MainPage.Navigation.PushAsync(new Deactivate());
            else return;
        });
        public Command DeleteAccountCommand => new Command(async () =>
        {
            ControlFuncs.PlayAudio();
            bool answer = await Application.Current.MainPage.DisplayAlert("Warning!", "Do you really want\nto delete your account from our system?", "Yes", "No");
            if (answer) await Application.Current.MainPage.Navigation.PushAsync(new DeleteAccount());
            else return;
        });
    }
}
