/*
 * Lets a signed-in user deactivate or delete their shop account after confirming with a one-time
 * code. Both commands follow the same path: pick a reason from the five checkbox flags or the free
 * text, refuse the blocked test number and empty credentials, and check the network. They then ask
 * the server to send an OTP for txtUName, prompt for the code, and post the code and reason to the
 * deactivate or delete endpoint. IsLoading and BtnLoginEnable are busy flags that each command
 * sets at the start and resets on every way out. A Response status of "0" is treated as success
 * throughout.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyAdsPoster.ViewModels
{
    public class DeactivateViewModel:BaseViewModel
    {
        private DBServices dbs = new DBServices();
        public DeactivateViewModel()
        {
        }

        /// <summary>
        /// A new Command is built on each read of the property. It keeps no state of its own and
        /// reads the view model's properties only when it runs.
        /// </summary>
        public Command DeactivateCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The flags are tested in a fixed order and only the first true one counts:
                    // with HighPrice and SoManyErrors both set, reason is "High Price". Reason,
                    // the free text, is used only when all five flags are false.
                    string reason = "";
                    if (BadServices)
                    {
                        reason = "Bad Services";
                    }
                    else if (HighPrice)
                    {
                        reason = "High Price";
                    }
                    else if (SoManyErrors)
                    {
                        reason = "So many errors";
                    }
                    else if (MyPhIsRunningSlowly)
                    {
                        reason = "My phone is running slowly";
                    }
                    else if (ThisAppDoesntMeetMyRequirement)
                    {
                        reason = "This app doesn't meet my requirement";
                    }
                    else
                    {
                        reason = Reason;
                    }
                    // Busy state is set before any await, so the bound button is disabled while
                    // the request runs.
                    IsLoading = true;
                    BtnLoginEnable = false;
                    ControlFuncs.PlayAudio();
                    // This exact number is refused before the credential check, so its alert
                    // appears even when the password is empty.
                    if (txtUName == "09000000000")
                    {
                        IsLoading = false;
                        await App.Current.MainPage.DisplayAlert("Warning!", "This TEST Account cannot be deactivated!", "OK");
                        BtnLoginEnable = true;
                        return;
                    }
                    
                    // txtPwd is only checked for presence here; neither request below carries it.
                    if (string.IsNullOrEmpty(txtUName) || string.IsNullOrEmpty(txtPwd))
                    {
                        IsLoading = false;
                        await App.Current.MainPage.DisplayAlert("Warning!", "Please fill the user name and password!", "OK");
                        BtnLoginEnable = true;
                        return;
                    }
                    
                    // Without internet access no request is made, and only a connectivity alert is
                    // shown before the flags are reset at the end.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        PhoneNum phone = new PhoneNum();
                        phone.phone = txtUName;
                        // The first request asks the server to issue an OTP for the number in
                        // txtUName. A status other than "0" skips the prompt without any message
                        // and falls through to the reset.
                        Response rr = await DBServices.Insert(phone, DBController.UriGetOTP);
                        if (rr.Status == "0")
                        {
                            // DisplayPromptAsync returns null when the user cancels, and then
                            // nothing is posted.
                            var result = await Application.Current.MainPage.DisplayPromptAsync("Enter OTP Here!", null, accept: "Send", keyboard: Keyboard.Numeric);
                            if (result != null)
                            {
                                DeactivateObj datas = new DeactivateObj();
                                datas.otp = result;
                                datas.reason = reason;
                                // The user name goes into the URI, while the body carries only the
                                // code and the reason.
                                Response res = await DBServices.Insert(datas, DBController.UriDeactivateShop(txtUName));
                                if (res.Status == "0")
                                {
                                    await App.Current.MainPage.DisplayAlert("Warning!", "Your account successfully deactivated!", "OK");
                                    // On success the navigation stack is popped to its root page,
                                    // which leaves this screen.
                                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                                    IsLoading = false;

                                }
                                else
                                {
                                    IsLoading = false;
                                    // A failed status shows the server's own message text.
                                    await App.Current.MainPage.DisplayAlert("Warning!", res.Message, "OK");
                                }
                            }
                        }
                       
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Internet Problem", "အင်တာနက် ချိတ်ဆက်ပါ။", "OK");
                    }
                    // This is the common exit for every path that does not return early: success,
                    // server failure, a failed OTP request, a cancelled prompt and no network all
                    // end here.
                    IsLoading = false;
                    BtnLoginEnable = true;
                });
            }
        }

        /// <summary>
        /// The flow matches DeactivateCommand step for step, except for the alert texts and the
        /// endpoint: the code and reason go to UriDeleteAccount instead of UriDeactivateShop.
        /// </summary>
        public Command DeleteAccountCommand
        {
            get
            {
                return new Command(async () =>
                {
                    string reason = "";
                    if (BadServices)
                    {
                        reason = "Bad Services";
                    }
                    else if (HighPrice)
                    {
                        reason = "High Price";
                    }
                    else if (SoManyErrors)
                    {
                        reason = "So many errors";
                    }
                    else if (MyPhIsRunningSlowly)
                    {
                        reason = "My phone is running slowly";
                    }
                    else if (ThisAppDoesntMeetMyRequirement)
                    {
                        reason = "This app doesn't meet my requirement";
                    }
                    else
                    {
                        reason = Reason;
                    }
                    IsLoading = true;
                    BtnLoginEnable = false;
                    ControlFuncs.PlayAudio();
                    if (txtUName == "09000000000")
                    {
                        IsLoading = false;
                        await App.Current.MainPage.DisplayAlert("Warning!", "This TEST Account cannot be deleted!", "OK");
                        BtnLoginEnable = true;
                        return;
                    }
                    if (string.IsNullOrEmpty(txtUName) || string.IsNullOrEmpty(txtPwd))
                    {
                        IsLoading = false;
                        await App.Current.MainPage.DisplayAlert("Warning!", "Please fill the user name and password!", "OK");
                        BtnLoginEnable = true;
                        return;
                    }
                    
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        PhoneNum phone = new PhoneNum();
                        phone.phone = txtUName;
                        Response rr = await DBServices.Insert(phone, DBController.UriGetOTP);
                        if (rr.Status == "0")
                        {
                            var result = await Application.Current.MainPage.DisplayPromptAsync("Enter OTP Here!", null, accept: "Send", keyboard: Keyboard.Numeric);
                            if (result != null)
                            {
                                DeactivateObj datas = new DeactivateObj();
                                datas.otp = result;
                                datas.reason = reason;
                                // This call is the only step whose effect differs from the
                                // deactivate flow.
                                Response res = await DBServices.Insert(datas, DBController.UriDeleteAccount(txtUName));
                                if (res.Status == "0")
                                {
                                    await App.Current.MainPage.DisplayAlert("Warning!", "Your account successfully deleted!", "OK");
                                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                                    IsLoading = false;

                                }
                                else
                                {
                                    IsLoading = false;
                                    await App.Current.MainPage.DisplayAlert("Warning!", res.Message, "OK");
                                }
                            }
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Internet Problem", "အင်တာနက် ချိတ်ဆက်ပါ။", "OK");
                    }
                    IsLoading = false;
                    BtnLoginEnable = true;
                });
            }
        }

        private string _txtUName;
        /// <summary>
        /// Dots, commas and hyphens are stripped on every assignment, so "09-123.456" is stored as
        /// "09123456". The test-number comparison and the OTP request both see the stripped form.
        /// </summary>
        public string txtUName { get { return _txtUName; } set { _txtUName = value.Replace(".", "").Replace(",", "").Replace("-", ""); OnPropertyChanged("txtUName"); } }

        private string _txtPwd;
        public string txtPwd { get { return _txtPwd; } set { _txtPwd = value; OnPropertyChanged("txtPwd"); } }



        private bool _BtnLoginEnable;
        public bool BtnLoginEnable { get { return _BtnLoginEnable; } set { _BtnLoginEnable = value; OnPropertyChanged("BtnLoginEnable"); } }


        private bool _IsLoading;
        public bool IsLoading { get { return _IsLoading; } set { _IsLoading = value; OnPropertyChanged("IsLoading"); } }

        /// <summary>
        /// These are the five reason flags, read by both commands in this same order when they
        /// choose the reason text.
        /// </summary>
        private bool _badServices;
        public bool BadServices { get { return _badServices; } set { _badServices = value; OnPropertyChanged("BadServices"); } }
        private bool _highPrice;
        public bool HighPrice { get { return _highPrice; } set { _highPrice = value; OnPropertyChanged("HighPrice"); } }
        private bool _soManyErrors;
        public bool SoManyErrors { get { return _soManyErrors; } set { _soManyErrors = value; OnPropertyChanged("SoManyErrors"); } }
        private bool _myPhIsRunningSlowly;
        public bool MyPhIsRunningSlowly { get { return _myPhIsRunningSlowly; } set { _myPhIsRunningSlowly = value; OnPropertyChanged("MyPhIsRunningSlowly"); } }

        private bool _thisAppDoesntMeetMyRequirement;
        public bool ThisAppDoesntMeetMyRequirement { get { return _thisAppDoesntMeetMyRequirement; } set { _thisAppDoesntMeetMyRequirement = value; OnPropertyChanged("ThisAppDoesntMeetMyRequirement"); } }
        private bool _otherReason;
        public bool OtherReason { get { return _otherReason; } set { _otherReason = value; OnPropertyChanged("OtherReason"); } }
        private string _Reason;
        /// <summary>
        /// This is the free-text reason, used only when no reason flag is set.
        /// </summary>
        public string Reason { get { return _Reason; } set { _Reason = value; OnPropertyChanged("Reason"); } }
    }
}
