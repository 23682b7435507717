/*
 * Runs the sign-in screen: it restores saved credentials, resolves a device id, preloads shared
 * lookup lists and logs the user in. The constructor starts the device check and the three list
 * loads without awaiting them, and each load clears and refills a static list on DBController.
 * LoginCommand posts the user name, password and device id. When the server asks for OTP
 * confirmation, it requests a one-time code and retries through a second endpoint. Either
 * successful path records RegKey, opens MainPage and then fetches the shop data into
 * DBController.shopdata, which EditShopInfoViewModel reads.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using MyAdsPoster.Views;
using System;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.LatestVersion;
using Xamarin.Essentials;
using System.Net;
using Rg.Plugins.Popup.Services;

namespace MyAdsPoster.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        
        private bool _CheckedState = false;
        /// <summary>
        /// This decides whether a successful login stores the credentials. The constructor sets it
        /// true only when both saved values are non-empty.
        /// </summary>
        public bool CheckedState { get { return _CheckedState; } set { _CheckedState = value; } }

        private DBServices dbs = new DBServices();
        public LoginViewModel()
        {
            // .Result blocks until each saved value is read, so both fields are filled before the
            // constructor continues. The user name also passes through the stripping setter.
            txtUName = ControlFuncs.GetInfo("TxtUsr").Result;
            txtPwd = ControlFuncs.GetInfo("txtPw").Result;
            if (!string.IsNullOrEmpty(txtUName) && !string.IsNullOrEmpty(txtPwd))
            {
                CheckedState = true;
            }
            else
            {
                CheckedState = false;
            }
           
            BtnLoginEnable = true;
            IsLoading = false;
            // None of these four calls is awaited, so they run alongside the rest of construction.
            // The three list loads report failures through their own alerts.
            CheckDeviceInfo();
            GetDivList();
            GetShopSubCatg();
            GetLiKarList();
        }

        

        private async void GetShopSubCatg()
        {
            try
            {
                // Clearing first means each run replaces the shared list's contents instead of
                // appending to them.
                DBController.ShopSubCatgList.Clear();
                DataTable dtService = await DBServices.Api_DtTable(DBController.UriGetAllShopSubCategory);
                foreach (DataRow workRow in dtService.Rows)
                {
                    // Column 0 is the id, column 1 the name and column 2 the parent category id.
                    DBController.ShopSubCatgList.Add(new SubCatg
                    {
                        aid = workRow[0].ToString(),
                        name = workRow[1].ToString(),
                        category_id = workRow[2].ToString()
                    });
                }
            }
            catch (Exception EX)
            {
                await App.Current.MainPage.DisplayAlert("Problem", EX.ToString(), "OK");
            }
        }


        private async void GetLiKarList()
        {
            try
            {
                // This fills the shared type list from the same endpoint that
                // EditShopInfoViewModel queries for its own copy.
                DBController.ShopLiKarList.Clear();
                DataTable dtService = await DBServices.Api_DtTable(DBController.UriGetAllShopType);
                foreach (DataRow workRow in dtService.Rows)
                {
                    DBController.ShopLiKarList.Add(new LiKarObj
                    {
                        Aid = workRow[0].ToString(),
                        Type = workRow[1].ToString(),
                    });
                }
            }
            catch (Exception EX)
            {
                await App.Current.MainPage.DisplayAlert("Problem", EX.ToString(), "OK");
            }
        }

        private async void GetDivList()
        {
            try
            {
                DBController.DivisionList.Clear();
                DataTable dtService = await DBServices.Api_DtTable(DBController.UriGetAllDivision);
                foreach (DataRow workRow in dtService.Rows)
                {
                    // Column 0 is the division id and column 1 its name.
                    DBController.DivisionList.Add(new DivisionObj
                    {
                        Aid = workRow[0].ToString(),
                        Name = workRow[1].ToString()
                    });
                }
            }
            catch (Exception EX)
            {
                await App.Current.MainPage.DisplayAlert("Problem", EX.ToString(), "OK");
            }
        }

        /// <summary>
        /// This sets DBController.DeviceId, which LoginCommand sends as android_id. On platforms
        /// other than Android and iOS it is left unchanged.
        /// </summary>
        private async void CheckDeviceInfo()
        {
            switch (Device.RuntimePlatform)
            {

                case Device.Android:
                    // Accessing the android id
                    DBController.DeviceId = DependencyService.Get<IServiceAndroidID>().GetAndroidID();
                    break;
                case Device.iOS:
                    // Here check the database
                    var itm = App.Dbase.GetDeviceInfoAsync();
                    // On iOS the id comes from device information kept in the local database. The
                    // first run generates and saves it, and later runs reuse the stored record, so
                    // the id stays the same across launches.
                    if (itm.Result == null)
                    {
                        DBController.DInfo = ControlFuncs.GetDeviceInfomation();
                        await App.Dbase.SaveDeviceInfoAsync(DBController.DInfo);
                    }
                    else
                    {
                        DBController.DInfo = itm.Result;
                    }
                    DBController.DeviceId = DBController.DInfo.DeviceId;

                    break;
                default:
                    break;
            }
        }

        private string _txtUName;
        /// <summary>
        /// Dots, commas and hyphens are stripped, so "09-123.456" is posted as the rkey "09123456".
        /// </summary>
        public string txtUName { get { return _txtUName; } set { _txtUName = value.Replace(".", "").Replace(",", "").Replace("-", ""); OnPropertyChanged("txtUName"); } }

        private string _txtPwd;
        public string txtPwd { get { return _txtPwd; } set { _txtPwd = value; OnPropertyChanged("txtPwd"); } }



        private bool _BtnLoginEnable;
        public bool BtnLoginEnable { get { return _BtnLoginEnable; } set { _BtnLoginEnable = value; OnPropertyChanged("BtnLoginEnable"); } }


        private bool _IsLoading;
        public bool IsLoading { get { return _IsLoading; } set { _IsLoading = value; OnPropertyChanged("IsLoading"); } }

        public Command LoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                   
                    IsLoading = true;
                    BtnLoginEnable = false;
                    ControlFuncs.PlayAudio();
                    // Empty fields stop the command before any network check, and the flags are
                    // reset here because the method returns early.
                    if (string.IsNullOrEmpty(txtUName) || string.IsNullOrEmpty(txtPwd))
                    {
                        IsLoading = false;
                        await App.Current.MainPage.DisplayAlert("Warning!", "Please fill the user name and password!", "OK");
                        BtnLoginEnable = true;
                        return;
                    }
                    
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {

                        Response res;
                        LoginData lg = new LoginData();
                        lg.rkey = txtUName;
                        lg.password = txtPwd;
                        lg.android_id = DBController.DeviceId;
                        try
                        {
                            // Status "0" logs in, "1" means wrong credentials, "2" asks for OTP
                            // confirmation using the server's message, and any other value shows
                            // that message.
                            res = await DBServices.Insert(lg, DBController.UriGetLogin);
                            if (res.Status == "0")
                            {
                                // Credentials are stored only when CheckedState is set; otherwise
                                // any previously saved values stay as they are.
                                if (CheckedState)
                                {
                                    ControlFuncs.SaveInfo("TxtUsr", txtUName);
                                    ControlFuncs.SaveInfo("txtPw", txtPwd);
                                }
                                // RegKey must be set before GetInfo runs, because GetInfo builds
                                // its URI from it.
                                DBController.RegKey = lg.rkey;
                                await Application.Current.MainPage.Navigation.PushAsync(new MainPage());
                                // GetInfo runs on a worker thread and hands a failure alert to the
                                // UI thread.
                                await Task.Run(GetInfo);
                                IsLoading = false;
                            }
                            else if (res.Status == "1")
                            {
                                IsLoading = false;
                                await App.Current.MainPage.DisplayAlert("Warning!", "Wrong User name or Password!", "OK");
                            }
                            else if (res.Status == "2")
                            {
                                    // The alert returns true only for OK; Cancel ends the branch
                                    // with nothing sent.
                                    if (await App.Current.MainPage.DisplayAlert("Warning!", res.Message, "OK","Cancel"))
                                    {
                                        PhoneNum phone = new PhoneNum();
                                        phone.phone = txtUName;
                                        // This requests an OTP for the user name. A status other
                                        // than "0" ends the branch without a message, and so does
                                        // a cancelled prompt.
                                        Response rr= await DBServices.Insert(phone, DBController.UriGetOTP);
                                        if (rr.Status == "0")
                                        {
                                            var result = await Application.Current.MainPage.DisplayPromptAsync("Enter OTP Here!", null, accept: "Send", keyboard: Keyboard.Numeric);
                                            if (result != null)
                                            {
                                                LoginDataByOTP byOTP = new LoginDataByOTP();
                                                byOTP.otp = result;
                                                byOTP.rkey = txtUName;
                                                byOTP.password = txtPwd;
                                                byOTP.android_id = DBController.DeviceId;
                                                // The second login attempt carries the same
                                                // credentials and device id plus the entered code,
                                                // and its success path mirrors the status "0"
                                                // branch.
                                                Response re = await DBServices.Insert(byOTP, DBController.UriGetLoginByOTP);
                                                if (re.Status == "0")
                                                {
                                                    if (CheckedState)
                                                    {
                                                        ControlFuncs.SaveInfo("TxtUsr", txtUName);
                                                        ControlFuncs.SaveInfo("txtPw", txtPwd);
                                                    }
                                                    DBController.RegKey = byOTP.rkey;
                                                    await Application.Current.MainPage.Navigation.PushAsync(new MainPage());
                                                    await Task.Run(GetInfo);
                                                    IsLoading = false;
                                                }
                                                else
                                                {
                                                    IsLoading = false;
                                                    await App.Current.MainPage.DisplayAlert("Warning!", re.Message, "OK");
                                                }
                                            }
                                        }
                                    }
                            }
                            else
                            {
                                IsLoading = false;
                                await App.Current.MainPage.DisplayAlert("Warning!", res.Message, "OK");
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception that escapes the requests or navigation above is
                            // caught here and shown with the "Internet connection unstable!"
                            // prefix.
                            IsLoading = false;
                            await App.Current.MainPage.DisplayAlert("Problem!", "Internet connection unstable!" + ex.Message, "OK");
                        }
                        
                        
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Internet Problem", "အင်တာနက် ချိတ်ဆက်ပါ။", "OK");
                    }
                    // Every path that does not return early reaches this reset.
                    IsLoading = false;
                    BtnLoginEnable = true;
                });
            }
        }

        /// <summary>
        /// The first element of the result array becomes DBController.shopdata.
        /// EditShopInfoViewModel uses that cached value instead of fetching while it is non-null.
        /// </summary>
        private async Task GetInfo()
        {
            try
            {
                DBController.shopdata = DBServices.Api_GetObj<ApiCallShopData>(DBController.UriGetShopInfo(DBController.RegKey)).result[0];
            }
            catch (Exception ex)
            {
                await Device.InvokeOnMainThreadAsync(() => App.Current.MainPage.DisplayAlert("Warning!", ex.Message, "OK"));
            }

        }

        public Command GoToChangePwdCommand
        {
            get
            {
                return new Command(() =>
                {
                    ControlFuncs.PlayAudio();
                    // The change-password popup is pushed with animation, and the push is not
                    // awaited.
                    PopupNavigation.Instance.PushAsync(new ChangePwd(), true);
                });
            }
        }



        public Command GoToRegisterCommand
        {
            get
            {
                return new Command(() =>
                {
                    ControlFuncs.PlayAudio();
                    // The register page is pushed on the current navigation stack without awaiting
                    // the push.
                    App.Current.MainPage.Navigation.PushAsync(new Register());
                });
            }
        }
    }
}
