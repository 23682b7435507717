/*
 * Edits the signed-in shop's stored details and posts the changes back. On construction it fills
 * the text fields from the shared DBController.shopdata, fetching it first if it is null. It loads
 * the shop-type and division lists in parallel and preselects the entries whose ids match the
 * saved ones, then loads that division's townships and preselects the saved township. Choosing
 * another division later reloads the townships through the DivSelectedItem setter. SaveCommand
 * validates the selections and the phone length, sends every field plus the logo as Base64, and
 * then refetches shopdata.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using System.Data;
using System.IO;

namespace MyAdsPoster.ViewModels
{
    public class EditShopInfoViewModel : BaseViewModel
    {

        /// <summary>
        /// These back the three pickers. Each loader replaces its collection with a new one instead
        /// of clearing it.
        /// </summary>
        private ObservableCollection<LiKarObj> _LiKarList;
        private ObservableCollection<DivisionObj> _DivList;
        private ObservableCollection<TownshipObj> _TSList;
        private LiKarObj _LiKarSelectedItem;
        private DivisionObj _DivSelectedItem;
        private TownshipObj _TsSelectedItem;

        public ObservableCollection<LiKarObj> LiKarList { get { return _LiKarList; } set { _LiKarList = value; OnPropertyChanged("LiKarList"); } }
        public ObservableCollection<DivisionObj> DivList { get { return _DivList; } set { _DivList = value; OnPropertyChanged("DivList"); } }
        public ObservableCollection<TownshipObj> TSList { get { return _TSList; } set { _TSList = value; OnPropertyChanged("TSList"); } }
        public LiKarObj LiKarSelectedItem { get { return _LiKarSelectedItem; } set { _LiKarSelectedItem = value; OnPropertyChanged("LiKarSelectedItem"); } }
        /// <summary>
        /// Townships are reloaded only when the new division differs from PreviousDiv, which then
        /// becomes the new division.
        /// </summary>
        public DivisionObj DivSelectedItem { get { return _DivSelectedItem; } 
            set { 
                _DivSelectedItem = value;
                // The comparison is by reference, so a DivisionObj from a reloaded list with the
                // same Aid still counts as a change.
                if (_DivSelectedItem != PreviousDiv)
                {
                    PreviousDiv = _DivSelectedItem;
                    GetTownShipList(_DivSelectedItem);
                }
               
                OnPropertyChanged("DivSelectedItem"); 

            } 
        }

        /// <summary>
        /// PreviousDiv starts null, so the first non-null selection made through the setter alone
        /// triggers a township load.
        /// </summary>
        DivisionObj PreviousDiv;
        /// <summary>
        /// The division setter does not await it, so there the picker fills as the rows arrive. The
        /// list is replaced with an empty one first so the township picker clears at once; the rows
        /// go into that list, so a late reply for an earlier division fills no newer one. Column 0
        /// is the id and column 1 the name.
        /// </summary>
        private async Task GetTownShipList(DivisionObj divSelectedItem)
        {
            ObservableCollection<TownshipObj> townships = TSList = new ObservableCollection<TownshipObj>();
            // The division's Aid goes into the request URI, and each returned row becomes one
            // TownshipObj.
            DataTable dtService = await DBServices.Api_DtTable(DBController.UriGetTownshipByDivision(divSelectedItem.Aid));
            foreach (DataRow workRow in dtService.Rows)
            {
                townships.Add(new TownshipObj
                {
                    Aid = workRow[0].ToString(),
                    Name = workRow[1].ToString()
                });
            }
        }

        public TownshipObj TsSelectedItem { get { return _TsSelectedItem; } set { _TsSelectedItem = value; OnPropertyChanged("TsSelectedItem"); } }


        private string _ShopPhone;
        /// <summary>
        /// Dots, commas and hyphens are stripped on assignment, so the length check in SaveCommand
        /// counts only the kept characters: "09-123-4567" becomes "091234567", which is 9
        /// characters.
        /// </summary>
        public string ShopPhone { get { return _ShopPhone; } set { _ShopPhone = value.Replace(".", "").Replace(",", "").Replace("-", ""); OnPropertyChanged("ShopPhone"); } }

        private string _ShopName;
        public string ShopName { get { return _ShopName; } set { _ShopName = value; OnPropertyChanged("ShopName"); } }

        private string _ShopCategory;
        public string ShopCategory { get { return _ShopCategory; } set { _ShopCategory = value; OnPropertyChanged("ShopCategory"); } }

        private string _ShopAddress;
        public string ShopAddress { get { return _ShopAddress; } set { _ShopAddress = value; OnPropertyChanged("ShopAddress"); } }
        private DBServices dbs = new DBServices();
        /// <summary>
        /// GetInfo is not awaited; it loads the type and division lists itself before it looks for
        /// the saved values in them.
        /// </summary>
        public EditShopInfoViewModel()
        {
            // GetInfo is async void, so the constructor carries on once GetInfo reaches its first
            // pending await. The save button can therefore be enabled while the lists are still
            // loading.
            GetInfo();
            IsLoading = false;
            BtnSaveEnable = true;
        }

       
        /// <summary>
        /// Api_GetObj is called without await, and the first element of its result replaces
        /// DBController.shopdata. Any exception, including one from an empty result array, is shown
        /// as an alert and leaves shopdata as it was.
        /// </summary>
        private async Task GetInfoFromAPI()
        {
            try
            {
                DBController.shopdata = DBServices.Api_GetObj<ApiCallShopData>(DBController.UriGetShopInfo(DBController.RegKey)).result[0];
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Warning!", ex.Message, "OK");
            }
        }


        private async void GetInfo()
        {
            // Cached shop data is used when present, so the form shows whatever the last fetch
            // stored.
            if (DBController.shopdata == null)
            {
                await GetInfoFromAPI();
            }
            ShopName = DBController.shopdata.name;
            ShopCategory = DBController.shopdata.shop_category;
            ShopAddress = DBController.shopdata.address;
            ShopPhone = DBController.shopdata.phone;
            // Both lists must be filled before the matching loops below, which index them
            // directly.
            await Task.WhenAll(GetLiKarList(), GetDivList());

            // The match is by string id and stops at the first hit. If nothing matches, the
            // selection stays null on first load and SaveCommand will refuse to save.
            for (int i = 0; i < LiKarList.Count; i++)
            {
                if (LiKarList[i].Aid == DBController.shopdata.type_id)
                {
                    LiKarSelectedItem = LiKarList[i];
                    break;
                }
            }

            for (int i = 0; i < DivList.Count; i++)
            {
                if (DivList[i].Aid == DBController.shopdata.division_id)
                {
                    // The chained assignment sets PreviousDiv first, so the setter sees no change
                    // and starts no load. The awaited call below loads the townships instead, so
                    // the township match runs on a complete list.
                    DivSelectedItem = PreviousDiv = DivList[i];
                    break;
                }
            }
            // get township
            await GetTownShipList(DivSelectedItem);
            for (int i = 0; i < TSList.Count; i++)
            {
                if (TSList[i].Aid == DBController.shopdata.township_id)
                {
                    TsSelectedItem = TSList[i];
                    break;
                }
            }

            // The saved logo string is turned into bytes for the image binding; SaveCommand turns
            // them back into Base64.
            ImagePath = ControlFuncs.ImgstringToByte(DBController.shopdata.logo);
        }

        private bool _BtnSaveEnable;
        public bool BtnSaveEnable { get { return _BtnSaveEnable; } set { _BtnSaveEnable = value; OnPropertyChanged("BtnSaveEnable"); } }


        private bool _IsLoading;
        public bool IsLoading { get { return _IsLoading; } set { _IsLoading = value; OnPropertyChanged("IsLoading"); } }
        public Command SaveCommand
        {
            get
            {
                return new Command(async () =>
                {

                    IsLoading = true;
                    BtnSaveEnable = false;
                    ControlFuncs.PlayAudio();
                    Response res;
                    // The object is created before validation but is filled and sent only when all
                    // checks pass.
                    RegisterObj postdata = new RegisterObj();
                    if (LiKarSelectedItem == null || DivSelectedItem == null || TsSelectedItem == null)
                    {
                        await App.Current.MainPage.DisplayAlert("Warning!", "Please fill the information in the required field!", "OK");
                        
                    }
                    else if (ShopPhone.Length > 7)
                    {
                        // This branch is reached only when all three selections exist and the
                        // stripped phone has more than 7 characters: "0912345" (7) is rejected and
                        // "09123456" (8) is accepted.
                        postdata.name = ShopName;
                        postdata.shop_category = ShopCategory;
                        postdata.phone = ShopPhone;
                        postdata.address = ShopAddress;
                        postdata.type_id = LiKarSelectedItem.Aid;
                        postdata.division_id = DivSelectedItem.Aid;
                        postdata.township_id = TsSelectedItem.Aid;
                        postdata.logo = Convert.ToBase64String(ImagePath);


                        // RegKey, set at login, identifies the shop in the URI.
                        res = await DBServices.Insert(postdata, DBController.UriUpdateShop(DBController.RegKey));
                        if (res.Status == "0")
                        {
                            await App.Current.MainPage.DisplayAlert("Success!", "Shop Information Updated!", "OK");
                            // Success leaves the screen with PopAsync; failure keeps it open and
                            // shows the server's message.
                            await Application.Current.MainPage.Navigation.PopAsync();
                            IsLoading = false;
                        }
                        else
                        {
                            await App.Current.MainPage.DisplayAlert("Error!", res.Message, "OK");
                        }

                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("Warning!", "Enter Valid Phone number!", "OK");
                    }
                    BtnSaveEnable = true;
                    IsLoading = false;

                    // This runs after every outcome, including failed validation, so shopdata is
                    // refetched even when nothing was sent.
                    await GetInfoFromAPI();
                });
            }
        }
        private byte[] _ImagePath;
        public byte[] ImagePath
        {
            get { return _ImagePath; }
            set
            {
                _ImagePath = value;

                OnPropertyChanged("ImagePath");
            }
        }

        public Command PickPhotoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    try
                    {
                        
                        // A cancelled pick returns null and changes nothing.
                        var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                        {
                            CompressionQuality = 92,

                        });
                        if (file != null)
                        {
                            Stream str = file.GetStream();
                            // ImagePath is assigned twice, first the raw bytes and then the
                            // platform resizer's output for a 500 by 500 target, so bindings see
                            // two change notifications.
                            ImagePath = ControlFuncs.ConvertStreamtoBytes(str);
                            ImagePath = DependencyService.Get<IServiceImageResizer>().ResizeImage(ImagePath, 500, 500);
                        }
                            

                    }
                    catch (Xamarin.Essentials.FeatureNotSupportedException fnsEx)
                    {
                        await App.Current.MainPage.DisplayAlert("Error", "Cannot Add Photo !" + fnsEx.Message, "OK");
                    }
                    catch (Xamarin.Essentials.PermissionException pEx)
                    {
                        await App.Current.MainPage.DisplayAlert("Error", "Cannot Add Photo !" + pEx.Message, "OK");
                    }
                    catch (Exception ex)
                    {
                        await App.Current.MainPage.DisplayAlert("Error", "Cannot Add Photo !" + ex.Message, "OK");
                    }
                });
            } 
        }


        /// <summary>
        /// Column 0 is the type id and column 1 the type name. GetInfo waits for it.
        /// </summary>
        private async Task GetLiKarList()
        {
            LiKarList = new ObservableCollection<LiKarObj>();
            DataTable dtService = await DBServices.Api_DtTable(DBController.UriGetAllShopType);
            foreach (DataRow workRow in dtService.Rows)
            {
                LiKarList.Add(new LiKarObj
                {
                    Aid = workRow[0].ToString(),
                    Type = workRow[1].ToString()
                });
            }
        }

        /// <summary>
        /// This works like GetLiKarList: column 0 is the division id and column 1 its name. Neither
        /// loader catches exceptions, so a failed fetch ends GetInfo at its WhenAll before any
        /// selection is made.
        /// </summary>
        private async Task GetDivList()
        {
            DivList = new ObservableCollection<DivisionObj>();
            DataTable dtService = await DBServices.Api_DtTable(DBController.UriGetAllDivision);
            foreach (DataRow workRow in dtService.Rows)
            {
                DivList.Add(new DivisionObj
                {
                    Aid = workRow[0].ToString(),
                    Name = workRow[1].ToString()
                });
            }
        }
    }
}
