/*
 * Backs the form for posting a new ad or editing an existing one. It exposes bindable fields for
 * the item, its category, subcategory, child category, type and photo, and PostCommand turns them
 * into a ShopItem that it sends to the server. Category and type lists are the shared DBController
 * collections, which the constructor refetches from the server and copies to SQLite. Subcategories
 * and child categories are read back from SQLite whenever the selection above them changes.
 * Setting SelectedRow fills the form from an existing item, and InsertOrUpdate decides whether
 * PostCommand adds the item or updates it.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using MyAdsPoster.Views;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyAdsPoster.ViewModels
{
    /// <summary>
    /// Selections form a chain: choosing a category reloads the subcategories, and choosing a
    /// subcategory reloads the child categories. The Previous fields stop a reload when the same
    /// item is assigned again.
    /// </summary>
    public class AddAdsViewModel : BaseViewModel
    {
        #region Varibales
        /// <summary>
        /// Any value other than "Insert" makes PostCommand send an update to the address built from
        /// AID instead of adding a new item. It also decides whether a successful post clears the
        /// form or pops the page.
        /// </summary>
        public string InsertOrUpdate;

        private string _Title;
        /// <summary>
        /// Bound to the post button. PostCommand clears it while a post runs and sets it back on
        /// every way out.
        /// </summary>
        private bool _PostBtnEnable;
        private string _txtName;
        private string _txtDesc;
        private string _txtBrand;
        /// <summary>
        /// Refers to the same object as DBController.CatgList after the constructor runs, so
        /// changes to the shared list reach the view.
        /// </summary>
        private ObservableCollection<Catg> _CatgList;
        private ObservableCollection<SubCatg> _SubCatgList;
        private ObservableCollection<ChildCatg> _ChildCatgList;
        private ChildCatg _SelectedChildCatg;
        private string _txtChildCategory;
        private bool _ChildCateVisible;
        /// <summary>
        /// Holds the last subcategory whose child categories were loaded. The SelectedSubCatg
        /// setter compares against it, and SelectedRow sets it directly to suppress that reload.
        /// </summary>
        private SubCatg PreviousSubCatg;
        /// <summary>
        /// Holds the last category whose subcategories were loaded, with the same role for the
        /// SelectedCatg setter.
        /// </summary>
        private Catg PreviousCatg;
        private Catg _SelectedCatg;
        private SubCatg _SelectedSubCatg;
        private bool _chkChildCatg;
        private string _Price;
        private string _Min_Price;
        private string _txtDiscount;
        /// <summary>
        /// Holds the photo bytes, not a file path. PickPhotoCommand stores the resized image here
        /// and SelectedRow stores the downloaded one. PostCommand sends these bytes as Base64, and
        /// a null value blocks posting.
        /// </summary>
        private byte[] _ImagePath;
        /// <summary>
        /// Server id of the item being edited. It is copied from SelectedRow and used only to build
        /// the update address.
        /// </summary>
        private string _AID;
        /// <summary>
        /// True while no photo is present. Picking or loading a photo sets it false, and
        /// ClearFunction sets it true again.
        /// </summary>
        private bool _CoverImgVisible;
        private ForShopItemList _SelectedRow;
        /// <summary>
        /// Set true at the start of PostCommand and false on each way out, so the view can show
        /// progress during a post.
        /// </summary>
        private bool _IsLoading;
        /// <summary>
        /// Refers to DBController.LiKarList after the constructor. GetLiKarList replaces it with a
        /// list owned by this view model alone.
        /// </summary>
        private ObservableCollection<LiKarObj> _LiKarList;
        private LiKarObj _LiKarSelectedItem;

        /// <summary>
        /// The constructor sets these from DBController.IsQuickAd, so exactly one of QuickPost and
        /// NormalPost starts true. PostCommand checks NormalPost first, so if both were true, the
        /// normal-post rules would apply.
        /// </summary>
        private bool _QuickPost;
        private bool _NormalPost;
        #endregion

        #region Properties
        public string Title { 
            get { return _Title; }
            set {
                _Title = value;
                OnPropertyChanged(nameof(Title));
            }
        
        }
        public bool PostBtnEnable { 
            get { return _PostBtnEnable; }
            set {
                _PostBtnEnable = value;
                OnPropertyChanged(nameof(PostBtnEnable));
            }
        }

        public string txtName { 
            get { return _txtName; }
            set {
                _txtName = value;
                OnPropertyChanged(nameof(txtName));
            }
        }
        public string txtDesc {
            get { return _txtDesc; }
            set
            {
                _txtDesc = value;
                OnPropertyChanged(nameof(txtDesc));
            }
        }
        public string txtBrand {
            get { return _txtBrand; }
            set
            {
                _txtBrand = value;
                OnPropertyChanged(nameof(txtBrand));
            }
        }
        public ObservableCollection<Catg> CatgList
        {
            get { return _CatgList; }
            set
            {
                _CatgList = value;
                OnPropertyChanged(nameof(CatgList));
            }
        }
        public ObservableCollection<SubCatg> SubCatgList
        {
            get { return _SubCatgList; }
            set
            {
                _SubCatgList = value;
                OnPropertyChanged(nameof(SubCatgList));
            }
        }
        public ObservableCollection<ChildCatg> ChildCatgList
        {
            get { return _ChildCatgList; }
            set
            {
                _ChildCatgList = value;
                OnPropertyChanged(nameof(ChildCatgList));
            }
        }
        public ChildCatg SelectedChildCatg
        {
            get { return _SelectedChildCatg; }
            set
            {
                _SelectedChildCatg = value;
                OnPropertyChanged(nameof(SelectedChildCatg));
            }
        }
        public string txtChildCategory
        {
            get { return _txtChildCategory; }
            set
            {
                _txtChildCategory = value;
                OnPropertyChanged(nameof(txtChildCategory));
            }
        }
        public bool ChildCateVisible
        {
            get { return _ChildCateVisible; }
            set
            {
                _ChildCateVisible = value;
                OnPropertyChanged(nameof(ChildCateVisible));
            }
        }
        public Catg SelectedCatg { 
            get { return _SelectedCatg; }
            set {
                _SelectedCatg = value;

                // Reload subcategories only when the category actually changes. Clearing the child
                // list keeps children of the old subcategory from staying on screen.
                if (_SelectedCatg!=PreviousCatg)
                {
                    PreviousCatg = _SelectedCatg;
                    GetSubCatgList(_SelectedCatg);
                    ChildCatgList.Clear();
                }
                OnPropertyChanged(nameof(SelectedCatg));
            }
        }
        public SubCatg SelectedSubCatg
        {
            get { return _SelectedSubCatg; }
            set
            {
                 _SelectedSubCatg = value;
                // Children load only for a new, non-null subcategory, because GetChildCatgList
                // reads Sub.aid.
                if (_SelectedSubCatg != PreviousSubCatg)
                {
                    PreviousSubCatg = _SelectedSubCatg;
                    if(_SelectedSubCatg !=null)
                        GetChildCatgList(_SelectedSubCatg);
                }
                OnPropertyChanged(nameof(SelectedSubCatg));
            }
        }
        /// <summary>
        /// ChildCateVisible just follows this flag, so a checkbox can show or hide the child
        /// category picker. Hiding it does not clear SelectedChildCatg.
        /// </summary>
        public bool chkChildCatg
        {
            get { return _chkChildCatg; }
            set
            {
                _chkChildCatg = value;
                if (_chkChildCatg==true)
                {
                    ChildCateVisible = true;
                }
                else
                {
                    ChildCateVisible = false;
                }
                OnPropertyChanged(nameof(chkChildCatg));
            }
        }
        /// <summary>
        /// On the form, txtPrice holds the lower of two prices and Min_Price the higher, as
        /// SelectedRow fills them. When both are filled, PostCommand sends Min_Price as price and
        /// txtPrice as min_price.
        /// </summary>
        public string txtPrice { 
            get { return _Price; }
            set { _Price = value;
                OnPropertyChanged(nameof(txtPrice));
            } 
        }
        public string Min_Price { 
            get { return _Min_Price; }
            set { _Min_Price = value;
                OnPropertyChanged(nameof(Min_Price));
            } 
        }
        public string txtDiscount { 
            get { return _txtDiscount; }
            set { _txtDiscount = value;
                OnPropertyChanged(nameof(txtDiscount));
            } 
        }
        public byte[] ImagePath { 
            get { return _ImagePath; }
            set { _ImagePath = value;
                OnPropertyChanged(nameof(ImagePath));
            } 
        }
        public string AID { 
            get { return _AID; }
            set { _AID = value;
                OnPropertyChanged(nameof(AID));
            } 
        }
        public bool CoverImgVisible { 
            get { return _CoverImgVisible; }
            set { _CoverImgVisible = value;
                OnPropertyChanged(nameof(CoverImgVisible));
            } 
        }
        /// <summary>
        /// Setting a row fills every form field from the existing item and finds the matching list
        /// entries by id. Each value goes through its property setter, so the bound view updates. A
        /// null row leaves the form unchanged.
        /// </summary>
        public ForShopItemList SelectedRow
        {
            get { return _SelectedRow; }
            set
            {
                _SelectedRow = value;

                if(_SelectedRow !=null)
                {
                    txtName = _SelectedRow.name;
                    txtDesc = _SelectedRow.description;
                    txtBrand = _SelectedRow.brand;
                    // A min_price of "0" means the ad has a single price, so Min_Price is left
                    // empty.
                    if (_SelectedRow.min_price == "0")
                    {
                        txtPrice = _SelectedRow.price;
                        Min_Price = "";
                    }
                    else if (Convert.ToInt32(_SelectedRow.min_price) > Convert.ToInt32(_SelectedRow.price))
                    {
                        Min_Price = _SelectedRow.min_price;
                        txtPrice = _SelectedRow.price;
                    }
                    else
                    {
                        Min_Price = _SelectedRow.price;
                        txtPrice = _SelectedRow.min_price;
                    }
                    txtDiscount = _SelectedRow.discount_per;
                    // An item with category "0" is mapped to the same fixed ids that quick post
                    // uses, so the lookups below can match an entry.
                    if (_SelectedRow.category_id=="0")
                    {
                        // These ids are written onto the row object itself, so the caller's item
                        // still carries them after this setter returns.
                        _SelectedRow.category_id = "53";
                        _SelectedRow.subcategory_id = "208";
                        _SelectedRow.childcategory_id = "38";
                    }
                    // The fetch is async void and is not awaited, so CatgList may still be empty
                    // when the loop below runs.
                    if (DBController.CatgList.Count==0)
                    {
                        GetCatgList();
                    }
                      // If CatgList is still empty, nothing matches and SelectedCatg keeps
                      // whatever it held before.
                      for (int c = 0; c < CatgList.Count; c++)
                        {
                            if (CatgList[c].aid == _SelectedRow.category_id)
                            {
                                // The chained assignment sets PreviousCatg first, so the
                                // SelectedCatg setter sees no change and skips its own reload.
                                // That is why GetSubCatgList is called explicitly below.
                                SelectedCatg = PreviousCatg = CatgList[c];
                                 break;
                            } 
                        }
                    // Subcategories are loaded for the matched category before searching them. If
                    // no category matched, SelectedCatg keeps its earlier value.
                    GetSubCatgList(SelectedCatg);
                    for (int i = 0; i < SubCatgList.Count; i++)
                    {
                        if (SubCatgList[i].aid == _SelectedRow.subcategory_id)
                        {
                            // PreviousSubCatg is set together with the selection so that later
                            // reassigning the same subcategory does not reload the children.
                            SelectedSubCatg = PreviousSubCatg = SubCatgList[i];
                            break;
                        }
                    }
                    // The chained assignment above also skipped the SelectedSubCatg setter's
                    // reload, so the children are fetched here. If no subcategory was ever
                    // selected, SelectedSubCatg is null and GetChildCatgList ends in its error
                    // alert after clearing the list.
                    GetChildCatgList(SelectedSubCatg);
                    for (int i = 0; i < ChildCatgList.Count; i++)
                    {
                        if (ChildCatgList[i].aid == _SelectedRow.childcategory_id)
                        {
                            SelectedChildCatg = ChildCatgList[i];
                            break;
                        }
                    }
                    // Matches compare Aid with type_id. When none matches, the earlier type
                    // selection stays.
                    for (int i = 0; i < LiKarList.Count; i++)
                    {
                        if (LiKarList[i].Aid == _SelectedRow.type_id)
                        {
                            LiKarSelectedItem = LiKarList[i];
                            break;
                        }
                    }
                    // Kept so that PostCommand can build the update address for this item when
                    // InsertOrUpdate is not "Insert".
                    AID = _SelectedRow.AID;
                    if (!string.IsNullOrEmpty(_SelectedRow.img))
                    {
                        // The image path is relative to DBController.Host. The download is
                        // synchronous and runs inside the setter, so the caller waits until it
                        // finishes.
                        string imgfilename = DBController.Host + "/" + _SelectedRow.img;
                        WebClient client = new WebClient();
                        ImagePath = client.DownloadData(imgfilename);
                        // Hides the cover placeholder once an image is present.
                        CoverImgVisible = false;
                    }                 
                }
              
            }
        }

        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                _IsLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public ObservableCollection<LiKarObj> LiKarList
        {
            get { return _LiKarList; }
            set
            {
                _LiKarList = value;
                OnPropertyChanged(nameof(LiKarList));
            }
        }

        public LiKarObj LiKarSelectedItem
        {
            get { return _LiKarSelectedItem; }
            set
            {
                _LiKarSelectedItem = value;
                OnPropertyChanged(nameof(LiKarSelectedItem));
            }
        }
        public bool QuickPost
        {
            get { return _QuickPost; }
            set
            {
                _QuickPost = value;
                OnPropertyChanged(nameof(QuickPost));
            }
        }

        public bool NormalPost
        {
            get { return _NormalPost; }
            set
            {
                _NormalPost = value;
                OnPropertyChanged(nameof(NormalPost));
            }
        }
        #endregion

        private DBServices dbs = new DBServices();
        #region Constructor
        /// <summary>
        /// Order matters here: the fetches start first, then the mode flags are set, then the
        /// bindable lists are assigned. SubCatgList and ChildCatgList must be non-null before any
        /// category is selected, because the selection setters call Clear on them.
        /// </summary>
        public AddAdsViewModel()
        {
            // If any shared list is empty, all four are refetched. These calls are async void, so
            // the constructor continues before the data arrives.
            if (DBController.CatgList.Count==0 || DBController.SubCatgList.Count==0 || DBController.ChildCatgList.Count==0 || DBController.LiKarList.Count==0)
            {
                GetCatgList();
                GetAllSubCatgList();
                GetAllChildCatgList();
                GetAllLiKarList();
            }
            // Any IsQuickAd value other than "Quick", including null, starts the form in
            // normal-post mode.
            if (DBController.IsQuickAd == "Quick")
            {
                QuickPost = true;
                NormalPost = !QuickPost;
            }
            else
            {
                QuickPost = false;
                NormalPost = !QuickPost;
            }

            // The category and type lists are the shared DBController instances, so items that
            // later fetches add to those shared lists show up in the bound view.
            CatgList = DBController.CatgList;
            SubCatgList = new ObservableCollection<SubCatg>();
            ChildCatgList = new ObservableCollection<ChildCatg>();
            LiKarList = DBController.LiKarList;


            // New view models start in insert mode. A caller that edits an existing ad must change
            // this and set SelectedRow.
            InsertOrUpdate = "Insert";
            Title = "ကြော်ငြာအသစ်တင်ရန်";
            // The button starts enabled. PostCommand turns it off while a post runs.
            PostBtnEnable = true;
            ChildCateVisible = true;
            // The description editor page sends its text back through this message, and a null
            // argument is ignored.
            MessagingCenter.Subscribe<object, string>(this, "OnDescAdded", (sender, arg) => {
                if (arg !=null)
                    txtDesc = arg;
            });

            // Shows the cover placeholder until a photo is picked or loaded from SelectedRow.
            CoverImgVisible = true;
            IsLoading = false;
        }

        /// <summary>
        /// This fills only this view model's own list and does not touch the shared cache.
        /// </summary>
        private async void GetLiKarList() {
            // A new collection is assigned before the await, so the bound view first shows an
            // empty list and gets the rows once the reply arrives.
            LiKarList = new ObservableCollection<LiKarObj>();
            DataTable type = await DBServices.Api_DtTable(DBController.UriGetAllItemType);
            foreach (DataRow data in type.Rows)
            {
                // Column 0 of each row becomes Aid and column 1 becomes Type, the same mapping
                // GetAllLiKarList uses.
                LiKarList.Add(new LiKarObj() { Aid = data[0].ToString(), Type = data[1].ToString() });
            }
        }

        /// <summary>
        /// The shared list is cleared only when the server reply arrives, so two fetches that
        /// overlap leave one copy of each row. The SQLite copy is written after the list is
        /// refilled.
        /// </summary>
        private async void GetCatgList()
        {
            DataTable catg = await DBServices.Api_DtTable(DBController.UriGetAllItemCategory);
            DBController.CatgList.Clear();
            foreach (DataRow data in catg.Rows)
            {
                // Column 0 of each row becomes aid and column 1 becomes name.
                DBController.CatgList.Add(new Catg () { aid = data[0].ToString(),name = data[1].ToString() });
            }
            //SQLite
            DBServiceLite.AddAll(DBController.CatgList);
        }

        /// <summary>
        /// Loads every subcategory into the shared list and SQLite. GetSubCatgList later queries
        /// SQLite with a category id.
        /// </summary>
        private async void GetAllSubCatgList()
        {
            DataTable catg = await DBServices.Api_DtTable(DBController.UriGetAllSubCategory);
            DBController.SubCatgList.Clear();
            foreach (DataRow data in catg.Rows)
            {
                // Column 2 carries the parent category id of each subcategory.
                DBController.SubCatgList.Add(new SubCatg() { aid = data[0].ToString(), name = data[1].ToString(),category_id = data[2].ToString() });
            }
            //SQLite
            DBServiceLite.AddAll(DBController.SubCatgList);
        }

        private async void GetAllChildCatgList()
        {
            DataTable catg = await DBServices.Api_DtTable(DBController.UriGetAllChildCategory);
            DBController.ChildCatgList.Clear();
            foreach (DataRow data in catg.Rows)
            {
                // Column 2 carries the parent subcategory id of each child category, which links
                // it to the subcategory chosen in SelectedSubCatg.
                DBController.ChildCatgList.Add(new ChildCatg() { aid = data[0].ToString(), name = data[1].ToString(),subcategory_id =data[2].ToString() });
            }
            //SQLite
            DBServiceLite.AddAll(DBController.ChildCatgList);
        }

        private async void GetAllLiKarList()
        {
            DataTable catg = await DBServices.Api_DtTable(DBController.UriGetAllItemType);
            DBController.LiKarList.Clear();
            foreach (DataRow data in catg.Rows)
            {
                DBController.LiKarList.Add(new LiKarObj() { Aid = data[0].ToString(), Type = data[1].ToString() });
            }
            // As with the other lists, the SQLite copy is written only after the shared list has
            // been refilled from the reply.
            DBServiceLite.AddAll(DBController.LiKarList);
        }


        private void GetCatgListFromSQLite()
        {
            try {
                // CatgList normally refers to DBController.CatgList, so Clear empties that shared
                // list before the property is pointed at the collection read from SQLite.
                CatgList.Clear();
                CatgList = DBServiceLite.GetAllCatg();
            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert("Error", ex.ToString(), "OK");
            }
        }

        /// <summary>
        /// Subcategories and child categories are read from SQLite rather than the server, so they
        /// depend on GetAllSubCatgList and GetAllChildCatgList having stored them. A null argument
        /// throws and ends in the error alert.
        /// </summary>
        private void GetSubCatgList(Catg Catg) {
            try
            {
                // Clearing the old collection first empties any view bound to it, and the list
                // stays empty if the read below throws.
                SubCatgList.Clear();
                SubCatgList = DBServiceLite.GetAllSubCatgByCatgId(Catg.aid);

            }
            catch(Exception ex)
            {
                Application.Current.MainPage.DisplayAlert("Error", ex.ToString(), "OK");
            }
        }

        private void GetChildCatgList(SubCatg Sub)
        {
            try
            {
                // Clearing the list first removes stale children at once, even when Sub is null
                // and the next line throws.
                ChildCatgList.Clear();
                ChildCatgList = DBServiceLite.GetAllChildCatgBySubId(Sub.aid);

            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert("Error", ex.ToString(), "OK");
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// A new Command is built on every read of this property. It opens the description editor
        /// with the current text, and the edited text comes back through the OnDescAdded message
        /// subscribed in the constructor.
        /// </summary>
        public Command AddDescCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    await Application.Current.MainPage.Navigation.PushAsync(new AddDesc(txtDesc));

                });
            }
        }
        
        /// <summary>
        /// Checks the inputs, builds a ShopItem for the current mode, sends it when the device is
        /// online, then reports the server status. Validation stops at the first failing check, so
        /// only one message is shown per attempt.
        /// </summary>
        public Command PostCommand
        {
            get
            {
                return new Command(async () =>
                {
                  
                    // Every early return below resets IsLoading and re-enables the post button, so
                    // a failed check leaves the form usable.
                    IsLoading = true;
                    PostBtnEnable = false;
                    ControlFuncs.PlayAudio();
                    Models.Response response = new Models.Response();
                  
                    // A photo and a name are required in both posting modes. The other checks
                    // apply only to normal posts.
                    if (ImagePath == null)
                    {
                        IsLoading = false;
                        await Application.Current.MainPage.DisplayAlert("Error!", "ပုံထည့်ပါ။", "OK");
                        PostBtnEnable = true;
                        return;
                    }

                    // Null or empty text fails this check, but a name made only of spaces passes.
                    if (string.IsNullOrEmpty(txtName))
                    {
                        IsLoading = false;
                        await Application.Current.MainPage.DisplayAlert("Error!", "ပစ္စည်းအမည် ဖြည့်စွက်ပါ။", "OK");
                        PostBtnEnable = true;
                        return;
                    }
                    // shopObj is filled only by the mode branches below. If neither NormalPost nor
                    // QuickPost is true, it is sent with none of its fields set.
                    ShopItem shopObj = new ShopItem ();

                    if (NormalPost)
                    {
                        // Length is checked before the whitespace cleanup below, so the stored
                        // description can end up shorter than 50 characters.
                        if (string.IsNullOrEmpty(txtDesc) || txtDesc.Length <50)
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", "ဖော်ပြချက်များအား စာလုံးရေ ၅၀ ကျော်အောင် ဖြည့်စွက်ပါ။", "OK");
                            PostBtnEnable = true;
                            return;
                        }
                        if (string.IsNullOrEmpty(txtBrand))
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", "Brand ဖြည့်စွက်ပါ။", "OK");
                            PostBtnEnable = true;
                            return;
                        }
 
                        // Each selection must be present and carry a non-empty aid before the ids
                        // are copied into shopObj.
                        if (SelectedCatg==null  || string.IsNullOrEmpty(SelectedCatg.aid))
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", "Category ဖြည့်စွက်ပါ။", "OK");
                            PostBtnEnable = true;
                            return;
                        }
                        if (SelectedSubCatg==null || string.IsNullOrEmpty(SelectedSubCatg.aid))
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", "Sub Category ဖြည့်စွက်ပါ။", "OK");
                            PostBtnEnable = true;
                            return;
                        }
                        if (SelectedChildCatg==null || string.IsNullOrEmpty(SelectedChildCatg.aid))
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", "Child Category ဖြည့်စွက်ပါ။", "OK");
                            PostBtnEnable = true;
                            return;
                        }

                        if (LiKarSelectedItem == null || string.IsNullOrEmpty(LiKarSelectedItem.Aid))
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", "လက်လီ၊ လက်ကား များ ရွေးချယ် ဖြည့်စွက်ပါ။", "OK");
                            PostBtnEnable = true;
                            return;
                        }


                        // Runs of three spaces and of three newlines are removed entirely, not
                        // shortened. Trim then strips leading and trailing whitespace.
                        txtDesc = txtDesc.Replace("   ", "");
                        txtDesc = txtDesc.Replace("\n\n\n", "");
                        txtDesc = txtDesc.Trim();
                        shopObj.name = txtName;
                        // Example: txtPrice "500" with Min_Price "800" sends price "800" and
                        // min_price "500". txtPrice "500" alone sends price "500". Min_Price "800"
                        // alone sends price "800" with an empty min_price. With both empty,
                        // neither field is set.
                        if ( !string.IsNullOrEmpty(txtPrice) && string.IsNullOrEmpty(Min_Price))
                        {
                            shopObj.price = txtPrice;
                            shopObj.min_price = Min_Price;
                        }
                        else if (!string.IsNullOrEmpty(txtPrice) && !string.IsNullOrEmpty(Min_Price))
                        {
                            shopObj.price = Min_Price;
                            shopObj.min_price = txtPrice;
                        }
                        else if (string.IsNullOrEmpty(txtPrice) && !string.IsNullOrEmpty(Min_Price))
                        {
                            shopObj.price = Min_Price;
                            shopObj.min_price = txtPrice;
                        }
                        shopObj.description = txtDesc;
                        // The stored photo bytes are sent as Base64 text.
                        shopObj.img = Convert.ToBase64String(ImagePath);
                        shopObj.brand = txtBrand;
                        shopObj.category_id = SelectedCatg.aid;
                        shopObj.subcategory_id = SelectedSubCatg.aid ;
                        if (SelectedChildCatg != null)
                        {
                            shopObj.childcategory_id = SelectedChildCatg.aid;
                        }
                        else
                        {
                            shopObj.childcategory_id = "0";
                        }
                        shopObj.type_id = LiKarSelectedItem.Aid;
                        shopObj.discount_per = txtDiscount;
                        shopObj.rkey = DBController.RegKey;
                    }
                    else if(QuickPost)
                    {
                        // Quick posts send only the name, image, key and prices. The category ids
                        // are fixed.
                        shopObj.name = txtName;
                        shopObj.img = Convert.ToBase64String(ImagePath);
                        shopObj.rkey = DBController.RegKey;
                        shopObj.category_id = "53";
                        shopObj.subcategory_id = "208";
                        shopObj.childcategory_id = "38";
                        if (!string.IsNullOrEmpty(txtPrice) && string.IsNullOrEmpty(Min_Price))
                        {
                            shopObj.price = txtPrice;
                            shopObj.min_price = Min_Price;
                        }
                        else if (!string.IsNullOrEmpty(txtPrice) && !string.IsNullOrEmpty(Min_Price))
                        {
                            shopObj.price = Min_Price;
                            shopObj.min_price = txtPrice;
                        }
                        else if (string.IsNullOrEmpty(txtPrice) && !string.IsNullOrEmpty(Min_Price))
                        {
                            shopObj.price = Min_Price;
                            shopObj.min_price = txtPrice;
                        }
                    }
                    // When offline, response keeps its freshly built state, and the status check
                    // below decides whether any message is shown.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // Updates also go through DBServices.Insert. Only the address differs, and
                        // UriUpdateItemById builds it from AID.
                        if (InsertOrUpdate=="Insert")
                        {
                            response = await DBServices.Insert(shopObj, DBController.UriAddItem);
                        }
                        else
                        {
                            response = await DBServices.Insert(shopObj, DBController.UriUpdateItemById(AID));
                        }
                    
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Internet Problem", "အင်တာနက် ချိတ်ဆက်ပါ။", "OK");
                    }
                    // A null Status shows no result alert. The form is only re-enabled by the
                    // lines at the end.
                    if (response.Status != null)
                    {
                        // A status of "0" means success. After an insert the form is cleared for
                        // the next ad, and after an update the page is closed.
                        if (response.Status == "0")
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Success!", response.Message, "OK");
                            if (InsertOrUpdate == "Insert")
                            {
                                ClearFunction();
                            }
                            else
                            {
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Error!", response.Message, "OK");
                        }
                    }
                    // These lines run on every path that reaches the end, including offline and
                    // failed posts, so the form becomes usable again after any alert.
                    IsLoading = false;
                    PostBtnEnable = true;
                });
            }
        }

        /// <summary>
        /// Category and type selections are kept, so several ads in the same category can be posted
        /// in a row.
        /// </summary>
        private void ClearFunction()
        {
            // InsertOrUpdate and AID are left unchanged, since this runs only after a successful
            // insert.
            txtName = "";
            txtPrice = "";
            Min_Price = "";
            txtDesc = "";
            ImagePath = null;
            txtBrand = "";
            txtDiscount = "";
            CoverImgVisible = true;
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

                        var result = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "ပုံရွေးပါ" });
                        // MediaPicker returns null when the user cancels, and then nothing on the
                        // form changes.
                        if (result != null)
                        {

                            var stream = await result.OpenReadAsync();

                            ImagePath = ControlFuncs.ConvertStreamtoBytes(stream);

                        
                            // The photo is resized to 500 by 500 through the platform service
                            // before it is stored or sent. Any failure here ends in the general
                            // catch below.
                            ImagePath = DependencyService.Get<IServiceImageResizer>().ResizeImage(ImagePath, 500, 500);
                            CoverImgVisible = false;
                        }
                    }
                    catch (FeatureNotSupportedException fnsEx)
                    {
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
            }
        }
        #endregion
    }
}
