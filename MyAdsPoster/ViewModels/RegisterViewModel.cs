/*
 * Backs the shop registration page. It fills shared DBController caches for subcategories, LiKar
 * entries and divisions, reloads townships for each chosen division, holds the form values and a
 * picked logo, and submits them. RegisterCommand runs in order: local checks, a server check that
 * the phone is unregistered, an OTP request, a prompt for the code, then the registration call and
 * a page pop. IsLoading and BtnRegEnable are set at the start and restored on each exit.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using System;
using System.Collections.ObjectModel;
using System.Data;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyAdsPoster.ViewModels
{
    public class RegisterViewModel : BaseViewModel
    {
        ObservableCollection<SubCatg> _ShopSubCatgList;
        public ObservableCollection<SubCatg> ShopSubCatgList { get => _ShopSubCatgList; set { _ShopSubCatgList = value; OnPropertyChanged("ShopSubCatgList"); } }
        SubCatg _SelectedSubCatg;
        /// <summary>
        /// Choosing a subcategory copies its name into ShopCategory, the value registration sends.
        /// Setting null leaves the previous ShopCategory in place.
        /// </summary>
        public SubCatg SelectedSubCatg
        {
            get => _SelectedSubCatg;
            set
            {
                _SelectedSubCatg = value;
                if (_SelectedSubCatg != null)
                {
                    ShopCategory = _SelectedSubCatg.name;
                }
                OnPropertyChanged("SelectedSubCatg");
            }
        }
        ObservableCollection<LiKarObj> _LiKarList;
        public ObservableCollection<LiKarObj> LiKarList { get => _LiKarList; set { _LiKarList = value; OnPropertyChanged("LiKarList"); } }
        ObservableCollection<DivisionObj> _DivList;
        public ObservableCollection<DivisionObj> DivList { get => _DivList; set { _DivList = value; OnPropertyChanged("DivList"); } }
        ObservableCollection<TownshipObj> _TSList;
        public ObservableCollection<TownshipObj> TSList { get => _TSList; set { _TSList = value; OnPropertyChanged("TSList"); } }
        
        LiKarObj _LiKarSelectedItem;
        public LiKarObj LiKarSelectedItem { get => _LiKarSelectedItem; set { _LiKarSelectedItem = value; OnPropertyChanged("LiKarSelectedItem"); } }
        DivisionObj _DivSelectedItem;
        /// <summary>
        /// Each new division starts a township reload before the change is raised. The reload is
        /// not awaited, so the setter returns while rows are still loading.
        /// </summary>
        public DivisionObj DivSelectedItem
        {
            get => _DivSelectedItem; set
            {
                _DivSelectedItem = value;
                GetTownShipList(_DivSelectedItem);
                OnPropertyChanged("DivSelectedItem");
            }
        }
        TownshipObj _TsSelectedItem;
        public TownshipObj TsSelectedItem { get => _TsSelectedItem; set { _TsSelectedItem = value; OnPropertyChanged("TsSelectedItem"); } }
        /// <summary>
        /// Replaces TSList before the await, so the township picker empties at once and fills as
        /// rows arrive. The rows go into that list, so a late reply for an earlier division fills
        /// no newer one.
        /// </summary>
        private async void GetTownShipList(DivisionObj divSelectedItem)
        {
            ObservableCollection<TownshipObj> townships = TSList = new ObservableCollection<TownshipObj>();
            // Rows come back as a DataTable whose first two columns are read by position as Aid
            // and Name.
            DataTable dt = await DBServices.Api_DtTable(DBController.UriGetTownshipByDivision(divSelectedItem.Aid));
            // Sorting DefaultView needs a Name column in the reply. Iterating the view, not
            // dt.Rows, is what applies the order, so rows B then A are added as A then B.
            dt.DefaultView.Sort = "Name asc";
            foreach (DataRowView item in dt.DefaultView)
            {
                townships.Add(new TownshipObj()
                {
                    Aid = item[0].ToString(),
                    Name = item[1].ToString(),
                });
            }
        }
        string _ShopName;
        public string ShopName { get => _ShopName; set { _ShopName = value; OnPropertyChanged("ShopName"); } }
        string _ShopCategory;
        public string ShopCategory { get => _ShopCategory; set { _ShopCategory = value; OnPropertyChanged("ShopCategory"); } }
        string _ShopPhone;
        /// <summary>
        /// Dots, commas and hyphens are stripped as the user types, so "09-123.456,7" becomes
        /// "091234567". Spaces are kept, and the later length and "09" checks run on this stripped
        /// text.
        /// </summary>
        public string ShopPhone { get => _ShopPhone; set { _ShopPhone = value.Replace(".", "").Replace(",", "").Replace("-", ""); OnPropertyChanged("ShopPhone"); } }
        string _ShopAddress;
        public string ShopAddress { get => _ShopAddress; set { _ShopAddress = value; OnPropertyChanged("ShopAddress"); } }
        string _Password;
        public string Password { get => _Password; set { _Password = value; OnPropertyChanged("Password"); } }
        string _CPassword;
        public string CPassword { get => _CPassword; set { _CPassword = value; OnPropertyChanged("CPassword"); } }
        DBServices dbs = new DBServices();
        public RegisterViewModel()
        {
            // If any one of the three shared caches is empty, all three are cleared and fetched
            // again. These async void loads are not awaited, so the constructor ends before rows
            // arrive.
            if (DBController.DivisionList.Count==0||DBController.ShopLiKarList.Count==0||DBController.ShopSubCatgList.Count==0)
            {
                GetShopSubCatg();
                GetLiKarList();
                GetDivList();
            }
            // The properties take the shared collection instances, so rows the loads add later
            // appear in the bound pickers.
            ShopSubCatgList =DBController.ShopSubCatgList;
            LiKarList =DBController.ShopLiKarList;
            DivList =DBController.DivisionList;
            BtnRegEnable = true;
            CoverImgVisible = true;
            IsLoading = false;
        }
        /// <summary>
        /// Holds the resized image bytes; null means no photo yet and fails the required-field
        /// check.
        /// </summary>
        byte[] _ImagePath;
        public byte[] ImagePath { get => _ImagePath; set { _ImagePath = value; OnPropertyChanged("ImagePath"); } }
        bool _CoverImgVisible;
        public bool CoverImgVisible { get => _CoverImgVisible; set { _CoverImgVisible = value; OnPropertyChanged("CoverImgVisible"); } }
        bool _IsLoading;
        public bool IsLoading { get => _IsLoading; set { _IsLoading = value; OnPropertyChanged("IsLoading"); } }
        bool _Is_Restaurant;
        public bool Is_Restaurant { get => _Is_Restaurant; set { _Is_Restaurant = value; OnPropertyChanged("Is_Restaurant"); } }

        /// <summary>
        /// Each read builds a new Command. A cancelled picker returns null and leaves the image and
        /// cover as they were.
        /// </summary>
        public Command PickPhotoCommand => new Command(async () =>
        {
            ControlFuncs.PlayAudio();
            try
            {
                FileResult fr = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "ပုံရွေးပါ"
                });
                if (fr != null)
                {
                    ImagePath = ControlFuncs.ConvertStreamtoBytes(await fr.OpenReadAsync());
                    // The raw bytes are replaced by the platform IServiceImageResizer output for
                    // arguments 1000 and 500. The cover hides only once both steps succeed.
                    ImagePath = DependencyService.Get<IServiceImageResizer>().ResizeImage(ImagePath, 1000, 500);
                    CoverImgVisible = false;
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // All three handlers show the same alert with the exception message appended.
                await Application.Current.MainPage.DisplayAlert("Error", "Cannot Add Photo !" + fnsEx.Message, "OK");
            }
            catch (PermissionException pEx)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Cannot Add Photo !" + pEx.Message, "OK");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Cannot Add Photo !" + ex.Message, "OK");
            }

        });

        /// <summary>
        /// Clears the shared subcategory cache, then refills it in server order from columns 0, 1
        /// and 2.
        /// </summary>
        private async void GetShopSubCatg()
        {
            DBController.ShopSubCatgList.Clear();
            DataTable dt = await DBServices.Api_DtTable(DBController.UriGetAllShopSubCategory);
            foreach (DataRow item in dt.Rows)
            {
                DBController.ShopSubCatgList.Add(new SubCatg()
                {
                    aid = item[0].ToString(),
                    name = item[1].ToString(),
                    category_id = item[2].ToString()
                });
            }
        }
        /// <summary>
        /// Same pattern for the LiKar cache, reading two columns with no sorting.
        /// </summary>
        private async void GetLiKarList()
        {
            DBController.ShopLiKarList.Clear();
            DataTable dt = await DBServices.Api_DtTable(DBController.UriGetAllShopType);
            foreach (DataRow item in dt.Rows)
            {
                DBController.ShopLiKarList.Add(new LiKarObj
                {
                    Aid = item[0].ToString(),
                    Type = item[1].ToString(),
                });
            }
        }
        /// <summary>
        /// Unlike the other two loads, this one sorts by Name and catches failures, showing the
        /// full exception text.
        /// </summary>
        private async void GetDivList()
        {
            try
            {
                DBController.DivisionList.Clear();
                DataTable dt = await DBServices.Api_DtTable(DBController.UriGetAllDivision);
                dt.DefaultView.Sort = "Name asc";
                foreach (DataRowView item in dt.DefaultView)
                {
                    DBController.DivisionList.Add(new DivisionObj
                    {
                        Aid = item[0].ToString(),
                        Name = item[1].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Problem", ex.ToString(), "OK");
            }
        }
        bool _BtnRegEnable;
        public bool BtnRegEnable { get => _BtnRegEnable; set { _BtnRegEnable = value; OnPropertyChanged("BtnRegEnable"); } }
        public Command RegisterCommand => new Command(async () =>
        {
            try
            {
                // Loading shows and the button is disabled before any check, and each early return
                // below restores both itself.
                IsLoading = true;
                ControlFuncs.PlayAudio();
                BtnRegEnable = false;
                // Compared before the empty checks, so two null passwords pass here and are
                // stopped by the IsNullOrEmpty(Password) test next.
                if (Password != CPassword)
                {
                    await Application.Current.MainPage.DisplayAlert("Error!", "Password နှစ်ခု တူညီအောင်ဖြည့်စွက်ပါ။", "OK");
                    BtnRegEnable = true;
                    IsLoading = false;
                    return;
                }
                // Length<7 comes after IsNullOrEmpty(ShopPhone) in one short-circuit chain, so
                // Length is never read on null. Passing it leaves enough characters for
                // Substring(0,2) below.
                if (String.IsNullOrEmpty(ShopName) 
                    || String.IsNullOrEmpty(ShopCategory)
                    || String.IsNullOrEmpty(ShopPhone)
                    || String.IsNullOrEmpty(ShopAddress) 
                    || String.IsNullOrEmpty(Password)
                    || LiKarSelectedItem == null
                    || DivSelectedItem == null
                    || TsSelectedItem == null
                    || ImagePath == null
                    || ShopPhone.Length<7
                    )
                {
                    await Application.Current.MainPage.DisplayAlert("Error!", "လိုအပ်သည်များ ပြည့်စုံအောင်ဖြည့်စွက်ပါ။", "OK");
                    BtnRegEnable = true;
                    IsLoading = false;
                    return;
                }
                // For example, "0912345678" passes and "9123456789" fails, and the alert echoes
                // the number.
                if (ShopPhone.Substring(0,2)!= "09")
                {
                    await Application.Current.MainPage.DisplayAlert("Error!", "ဖုန်းနံပါတ် "+ ShopPhone + " အား 09 ဖြင့်စတင်ပါရန်", "OK");
                    BtnRegEnable = true;
                    IsLoading = false;
                    return;
                }
                // Asks the server, with no body, whether this phone already has a shop. A null
                // Status or "1" stops here with the server message, and any other Status goes on.
                Response response = await DBServices.Insert(null, DBController.UriCheckShopRegisterOrNot(ShopPhone));
                if (response.Status==null||response.Status == "1")
                {
                    await Application.Current.MainPage.DisplayAlert("Error!", response.Message, "OK");
                    BtnRegEnable = true;
                    IsLoading = false;
                    return;
                }
                RegisterObj ro = new RegisterObj();
                PhoneNum pn = new PhoneNum();
                ro.name = ShopName;
                ro.shop_category = ShopCategory;
                ro.phone = ShopPhone;
                ro.address = ShopAddress;
                ro.password = Password;
                ro.type_id = LiKarSelectedItem.Aid;
                ro.division_id = DivSelectedItem.Aid;
                ro.township_id = TsSelectedItem.Aid;
                // The image travels as Base64 text, and the device id comes from shared
                // DBController state.
                ro.logo = Convert.ToBase64String(ImagePath);
                ro.android_id = DBController.DeviceId;
                if (Is_Restaurant)
                {
                    ro.is_restaurant = "1";
                }
                else
                {
                    ro.is_restaurant = "0";
                }
                
                pn.phone = ShopPhone;
                // Only Status "0" counts as sent; anything else shows the server message after a
                // fixed prefix.
                Response otp = await DBServices.Insert(pn, DBController.UriGetOTP);
                if (otp.Status == "0")
                {
                    // Cancel returns null and ends the command without registering. Pressing Send
                    // with an empty box returns an empty string, which is still submitted as the
                    // otp.
                    string result = await Application.Current.MainPage.DisplayPromptAsync("Enter OTP Here!", null, "Send", "Cancel", keyboard: Keyboard.Numeric, initialValue: "");
                    if (result != null)
                    {
                        ro.otp = result;
                        Response regResult = await DBServices.Insert(ro, DBController.UriInsertShopRegister);
                        // Status "0" means registered: the user is told to log in again and this
                        // page is popped. Any other status shows the server message and keeps the
                        // form.
                        if (regResult.Status == "0")
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Success!", "Register Completed! Please Login Again!", "OK");
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", regResult.Message, "OK");
                        }
                    }
                }
                else
                {
                    IsLoading = false;
                    await Application.Current.MainPage.DisplayAlert("Error!", "OTP မပို့နိုင်ပါ" + otp.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error!", ex.Message, "OK");
            }
        // Reached by every path that does not return early, success and errors alike, so the
        // button is enabled again even after the page has been popped.
        IsLoading = false;
        BtnRegEnable = true;
        });
    }
}
