/*
 * Serves as the view model for the main page. On construction it loads the app settings into the
 * shared DBController.excellentDatas and copies two entries into the bindable ad text and ad
 * colour. LoadInfo is called separately: it requests package info for the stored registration key
 * and turns the item counts and expiry date into display strings and warning colours. Each command
 * plays a sound first, then opens a browser or pushes a page. Every property setter raises
 * PropertyChanged with its own name so bound views refresh.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using MyAdsPoster.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyAdsPoster.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        private string _AdsString;
        public string AdsString
        {
            get { return _AdsString;}
            // The name is passed as a literal, so renaming a property without changing this string
            // stops its bindings from updating.
            set { _AdsString = value; OnPropertyChanged("AdsString");}
        }
        private string _AdsStringColor;
        public string AdsStringColor
        {
            get { return _AdsStringColor; }
            set { _AdsStringColor = value; OnPropertyChanged("AdsStringColor"); }
        }
        private string _PackageSize;
        public string PackageSize
        {
            get { return _PackageSize; }
            set { _PackageSize = value; OnPropertyChanged("PackageSize"); }
        }
        private string _ExpDate;
        public string ExpDate
        {
            get { return _ExpDate; }
            set { _ExpDate = value; OnPropertyChanged("ExpDate"); }
        }

        DBServices dbs = new DBServices();
        public MainPageViewModel()
        {
            // GetData is async void and is not awaited, so the page is built before the settings
            // arrive. Indexes 11 and 12 of the settings must exist, or GetData throws.
            GetData();
        }

        private async void GetData()
        {
            await GetExDataFromAPI();

            // These lines run only after GetExDataFromAPI has finished, so they read whichever
            // settings list that call left in place.
            AdsString = DBController.excellentDatas[11].value.ToString();
            AdsStringColor = DBController.excellentDatas[12].value.ToString();
        }

        private async Task GetExDataFromAPI()
        {
            try
            {
                // The request runs on a worker thread, so the UI does not wait for the server. A
                // failed call leaves the previous excellentDatas unchanged and only shows the
                // exception message in an alert.
                DBController.excellentDatas = (await Task.Run(() => DBServices.Api_GetObj<ApiCallExcellentData>(DBController.UriGetAllSettings))).result;
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Error!", e.Message, "OK");
            }
        }

        private string _PackageColor;
        public string PackageColor
        {
            get { return _PackageColor; }
            set { _PackageColor = value; OnPropertyChanged("PackageColor"); }
        }

        private string _ExpireColor;
        public string ExpireColor
        {
            get { return _ExpireColor; }
            set { _ExpireColor = value; OnPropertyChanged("ExpireColor"); }
        }

        public async void LoadInfo()
        {
            // This is async void, so callers cannot await it. A null response leaves every display
            // property unchanged.
            ResponseAll data = await DBServices.GetData(new RegKey() { rkey = DBController.RegKey }, DBController.UriGetPackageInfo);
            if (data != null)
            {
                // The warning colour depends on the free slots. For example, with a limit of 20
                // and a count of 17, 3 slots are free, so the colour is Red. With a count of 16, 4
                // slots are free, so it is orange.
                if (Convert.ToInt32(data.item_limit) - Convert.ToInt32(data.item_count) < 4)
                {
                    PackageColor = "Red";
                }
                else
                {
                    PackageColor = "#ff6600";
                }

                // Shows used over total, for example "17 / 20".
                PackageSize = data.item_count + " / " + data.item_limit;
                // A negative span, meaning an already expired date, is also less than seven days,
                // so it is shown in Red too.
                if ((Convert.ToDateTime(data.exp_date) - DateTime.Now) < TimeSpan.FromDays(7))
                {
                    ExpireColor = "Red";
                }
                else
                {
                    ExpireColor = "DarkGray";
                }

                // The date is shown as a two-digit day, abbreviated month name and four-digit
                // year, using the current culture's month names.
                ExpDate = Convert.ToDateTime(data.exp_date).ToString("dd MMM yyyy");
            }
        }

        /// <summary>
        /// The getter builds a new Command on each read. The URL is read from DBController.shopdata
        /// when the command runs, so that value must already be set.
        /// </summary>
        public Command GotoMyShopCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    await Browser.OpenAsync(DBController.shopdata.url);
                });
            }
        }

        public Command GotoBraneno
        {
            get
            {
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    // SystemPreferred opens an in-app browser where the platform supports one.
                    await Browser.OpenAsync("https://www.shop.example/", BrowserLaunchMode.SystemPreferred);
                });
            }
        }

        public Command GotoPostCommand
        {
            get
            {
                return new Command(() =>
                {
                    ControlFuncs.PlayAudio();
                    // The page is pushed only when internet access is reported. The push is not
                    // awaited.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new MyPosts());
                    }
                    else
                    {
                        Application.Current.MainPage.DisplayAlert("Warning!", "Connection Failed!", "OK");
                    }
                });
            }
        }

        public Command GotoSettingsCommand
        {
            get
            {
                return new Command(() =>
                {
                    ControlFuncs.PlayAudio();
                    // Unlike posting, the settings page opens without a connectivity check.
                    Application.Current.MainPage.Navigation.PushAsync(new Settings());
                });
            }
        }
    }
}
