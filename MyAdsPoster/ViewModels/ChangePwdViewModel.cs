/*
 * Backs a password-change popup whose fields bind to the three password properties and whose save
 * button binds to BtnSaveEnable and SaveCommand. Saving first checks that the new password matches
 * its confirmation. It then sends the old and new passwords to a change endpoint keyed by
 * DBController.RegKey. On a "0" status it prompts for an OTP and resends both passwords with that
 * OTP to a second endpoint. An error from the first request, or success after the OTP, shows an
 * alert and closes the popup.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyAdsPoster.ViewModels
{
    public class ChangePwdViewModel : BaseViewModel
    {
        #region Variables
        private string _OldPassword;
        private string _NewPassword;
        private string _NewCPassword;
        private bool _BtnSaveEnable;
        #endregion

        #region Properties
        public string OldPassword
        {
            get { return _OldPassword; }
            set
            {
                _OldPassword = value;
                OnPropertyChanged(nameof(OldPassword));
            }
        }
        public string NewPassword
        {
            get { return _NewPassword; }
            set
            {
                _NewPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }
        public string NewCPassword
        {
            get { return _NewCPassword; }
            set
            {
                _NewCPassword = value;
                OnPropertyChanged(nameof(NewCPassword));
            }
        }
        public bool BtnSaveEnable
        {
            get { return _BtnSaveEnable; }
            set
            {
                _BtnSaveEnable = value;
                OnPropertyChanged(nameof(BtnSaveEnable));
            }
        }
        #endregion

        private DBServices dbs = new DBServices();
        public ChangePwdViewModel()
        {
            // Starts enabled; SaveCommand turns it off while a save is running.
            BtnSaveEnable = true;
        }


        public Command SaveCommand
        {
            get
            {
                // A new Command is built on each read of this property, and the async lambda runs
                // its awaits after Execute has returned.
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    // Disabling the bound button while the awaits below run keeps a second tap
                    // from starting another request.
                    BtnSaveEnable = false;
                    // Compares the strings by value; two nulls are equal, so untouched fields pass
                    // this check.
                    if (NewPassword != NewCPassword)
                    {
                        await Application.Current.MainPage.DisplayAlert("Warning!", "New Password and confirm password should be same!", "OK");
                    }
                    else
                    {
                        Response result = await DBServices.Insert(new Pwd { old_password = OldPassword, new_password = NewPassword }, DBController.UriChangePwd(DBController.RegKey));
                        if (result.Status == "0")
                        {
                            // DisplayPromptAsync returns null when Cancel is pressed, which skips
                            // the second request.
                            var otp = await Application.Current.MainPage.DisplayPromptAsync("Enter OTP Here!", null, "Send", "Cancel", keyboard: Keyboard.Numeric, initialValue: "");
                            if (otp != null)
                            {
                                result = await DBServices.Insert(new PwdByOTP { old_password = OldPassword, new_password = NewPassword, otp = otp }, DBController.UriChangePwdByOTP(DBController.RegKey));
                                // A non-"0" status here shows no alert and leaves the popup open.
                                if (result.Status == "0")
                                {
                                    await Application.Current.MainPage.DisplayAlert("Success!", "Password successfully changed!!", "OK");
                                    await PopupNavigation.Instance.PopAsync();
                                }
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error!", result.Message, "OK");
                            await PopupNavigation.Instance.PopAsync();
                        }
                    }
                    // Reached after a mismatch, a cancelled prompt, a failure or a success, so the
                    // button is usable again.
                    BtnSaveEnable = true;
                });
            }
        }
    }
}
