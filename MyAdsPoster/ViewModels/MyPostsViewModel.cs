/*
 * Backs the posts page. LoadAds fetches the shop's posts from the API as a DataTable, maps each
 * row by column position into ForShopItemList objects in ItemList, and caches them in local
 * SQLite, which Search then queries. The drag commands mark one item as dragged and one as
 * hovered, and a drop reorders ItemList and reports the new position to the server. Share, update,
 * new post, quick post and delete first check the shared shop data's activation, and a successful
 * quick post or delete calls LoadAds again. The constructor also refetches the four shared
 * category lists from the API when any of them is empty.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using MyAdsPoster.Views;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MyAdsPoster.ViewModels
{
    /// <summary>
    /// Lists the shop's posts with search, drag-to-reorder, share, edit and delete, and a quick
    /// photo post. It also fills the category caches when they are empty.
    /// </summary>
    public class MyPostsViewModel : BaseViewModel
    {
        /// <summary>
        /// Bound list of posts. LoadAds fills it in place, while SearchItems and a successful drop
        /// replace it through the setter, so the drag handlers that read the backing field directly
        /// always see the current collection.
        /// </summary>
        private ObservableCollection<ForShopItemList> _ItemList;
        public ObservableCollection<ForShopItemList> ItemList
        {
            get { return _ItemList; }
            set { _ItemList = value; OnPropertyChanged("ItemList"); }
        }

        private string _Search;
        /// <summary>
        /// Each assignment runs a search before notifying, so a bound search box replaces ItemList
        /// on every change to its text.
        /// </summary>
        public string Search
        {
            get { return _Search; }
            set 
            { 
                _Search = value;
                SearchItems(_Search);
                OnPropertyChanged("Search"); 
            }
        }

        /// <summary>
        /// Searches the SQLite copy rather than the API; LoadAds is what writes the posts into that
        /// copy. The old collection is emptied before the one from GetItemByName takes its place.
        /// </summary>
        private void SearchItems(string search)
        {
            ItemList.Clear();
            // Replaces the collection instead of refilling it, so the UI rebinds through the
            // ItemList property change.
            ItemList = DBServiceLite.GetItemByName(search);
        }

        private bool _IsRefresh;

        /// <summary>
        /// Drag-and-drop commands, each taking the ForShopItemList the gesture is on. They are
        /// created once in the constructor, unlike the commands below, which build a new Command on
        /// each read of the property.
        /// </summary>
        public Command ItemDragged { get; }
        public Command ItemDraggedOver { get; }
        public Command ItemDragLeave { get; }
        public Command ItemDropped { get; }

        DBServices dbs = new DBServices();

        /// <summary>
        /// ItemList is set before LoadAds runs, because LoadAds clears it straight away and would
        /// throw on a null list.
        /// </summary>
        public MyPostsViewModel()
        {
            
            QuickPostVisible = false;
            IsLoading = false;
            ItemList = new ObservableCollection<ForShopItemList>();
            ItemDragged = new Command<ForShopItemList>(OnItemDragged);
            ItemDraggedOver = new Command<ForShopItemList>(OnItemDraggedOver);
            ItemDragLeave = new Command<ForShopItemList>(OnItemDragLeave);
            ItemDropped = new Command<ForShopItemList>((i) => { OnItemDropped(i); });
            // LoadAds is async void and not awaited, so the constructor returns while the API call
            // is still running.
            LoadAds();
            // Reloads the list whenever another page sends "OnPost". The subscription is never
            // removed, so each new instance of this view model adds another reload.
            MessagingCenter.Subscribe<App>(Application.Current, "OnPost", (sender) =>
            {
                LoadAds();
            });

            // All four category lists are refetched together if any one is empty. The four async
            // void loads run concurrently and are not awaited.
            if (DBController.CatgList.Count == 0 || DBController.SubCatgList.Count == 0 || DBController.ChildCatgList.Count == 0 || DBController.LiKarList.Count == 0)
            {
                GetCatgList();
                GetAllSubCatgList();
                GetAllChildCatgList();
                GetAllLiKarList();
            }
        }

        /// <summary>
        /// Fills the shared CatgList from the item-category endpoint, reading id and name by
        /// position.
        /// </summary>
        private async void GetCatgList()
        {
            // The shared list is cleared only when the API answers, so fetches that overlap leave
            // one copy of each row. Column order from the API is assumed to be id, name.
            DataTable dt = await DBServices.Api_DtTable(DBController.UriGetAllItemCategory);
            DBController.CatgList.Clear();
            foreach (DataRow row in dt.Rows)
            {
                DBController.CatgList.Add(new Catg { aid = row[0].ToString(), name = row[1].ToString() });
            }
            // The local SQLite copy receives the same rows for offline use.
            DBServiceLite.AddAll(DBController.CatgList);
        }

        /// <summary>
        /// Same pattern as GetCatgList, with a third column read into category_id.
        /// </summary>
        private async void GetAllSubCatgList()
        {
            DataTable dt = await DBServices.Api_DtTable(DBController.UriGetAllSubCategory);
            DBController.SubCatgList.Clear();
            foreach (DataRow row in dt.Rows)
            {
                DBController.SubCatgList.Add(new SubCatg { aid = row[0].ToString(), name = row[1].ToString(), category_id = row[2].ToString() });
            }
            DBServiceLite.AddAll(DBController.SubCatgList);
        }

        /// <summary>
        /// Same pattern again, with the third column read into subcategory_id.
        /// </summary>
        private async void GetAllChildCatgList()
        {
            DataTable dt = await DBServices.Api_DtTable(DBController.UriGetAllChildCategory);
            DBController.ChildCatgList.Clear();
            foreach (DataRow row in dt.Rows)
            {
                DBController.ChildCatgList.Add(new ChildCatg { aid = row[0].ToString(), name = row[1].ToString(), subcategory_id = row[2].ToString() });
            }
            DBServiceLite.AddAll(DBController.ChildCatgList);
        }

        /// <summary>
        /// Fills LiKarList from the item-type endpoint as Aid and Type pairs, then stores it in
        /// SQLite like the other three lists.
        /// </summary>
        private async void GetAllLiKarList()
        {
            DataTable dt = await DBServices.Api_DtTable(DBController.UriGetAllItemType);
            DBController.LiKarList.Clear();
            foreach (DataRow row in dt.Rows)
            {
                DBController.LiKarList.Add(new LiKarObj { Aid = row[0].ToString(), Type = row[1].ToString() });
            }
            DBServiceLite.AddAll(DBController.LiKarList);
        }


        /// <summary>
        /// Handles a drop onto item: finds the item OnItemDragged marked, moves it in ItemList,
        /// clears both highlight flags, then tells the server the new position.
        /// </summary>
        private void OnItemDropped(ForShopItemList item)
        {
            ForShopItemList itemBeingDragged = _ItemList.FirstOrDefault(i => i.IsBeingDragged);
            ForShopItemList itemUnderDraggedItem = item;

            // Nothing moves when no drag is in progress, when the target is null, or when an item
            // is dropped onto itself.
            if (itemBeingDragged == null || itemUnderDraggedItem == null || itemBeingDragged == itemUnderDraggedItem)
                return;

            ItemList.Remove(itemBeingDragged);
            // The index is taken after removal, so dropping onto a later item places the dragged
            // one before it, at the target's old position minus one.
            var indexUnderDraggedItem = ItemList.IndexOf(itemUnderDraggedItem);

            // For an earlier target: with A, B, C, D and B dropped onto A, removing B leaves A, C,
            // D, A is at index 0, and B is inserted there to give B, A, C, D, so position "1" is
            // sent.
            ItemList.Insert(indexUnderDraggedItem, itemBeingDragged);

            itemBeingDragged.IsBeingDragged = false;
            itemUnderDraggedItem.IsBeingDraggedOver = false;

            // The server position is 1-based, so list index 0 is sent as "1". The call is
            // synchronous and runs on the UI thread.
            ItemSortObj result = DBServices.Api_GetObj<ItemSortObj>(DBController.UriSortItemPosition(DBController.RegKey, itemBeingDragged.AID, (indexUnderDraggedItem + 1).ToString()));

            // Status "0" means success. On success the list is rebuilt with copies so that
            // CountNumber shows the new 1-based order; otherwise the server's order is loaded
            // again.
            if (result.status == "0")
            {
                // Each copy takes CountNumber from its index, so after B moves to the front the
                // numbers read 1, 2, 3, 4 in the new order. All other listed fields are copied
                // unchanged; the drag flags are not set on the copies.
                ObservableCollection<ForShopItemList> newItems = new ObservableCollection<ForShopItemList>();
                foreach (ForShopItemList data in ItemList)
                {
                    newItems.Add(new ForShopItemList { CountNumber = (ItemList.IndexOf(data) + 1).ToString(), AID = data.AID, name = data.name, price = data.price, min_price = data.min_price, description = data.description, img = data.img, category_id = data.category_id, categoryName = data.categoryName, subcategory_id = data.subcategory_id, subcategoryName = data.subcategoryName, childcategory_id = data.childcategory_id, childcategory_name = data.childcategory_name, brand = data.brand, discount_per = data.discount_per, rkey = data.rkey, day_limit = data.day_limit, start_day = data.start_day, end_day = data.end_day, is_promote = data.is_promote, like_count = data.like_count, view_count = data.view_count, is_approved = data.is_approved, note = data.note, is_wholesale = data.is_wholesale, type_id = data.type_id, type = data.type, position = data.position, itemuri = data.itemuri });
                }
                ItemList.Clear();
                ItemList = newItems;
            }
            else
            {
                LoadAds();
            }
        }

        /// <summary>
        /// Clears the hover highlight on every item. The dragged flag stays until OnItemDropped or
        /// the next OnItemDragged resets it.
        /// </summary>
        private void OnItemDragLeave(ForShopItemList item)
        {
            _ItemList.ForEach(i => i.IsBeingDraggedOver = false);
        }

        /// <summary>
        /// Recomputes the hover flag for the whole list on each call, so moving from one item to
        /// another moves the highlight instead of adding a second one.
        /// </summary>
        private void OnItemDraggedOver(ForShopItemList item)
        {
            ForShopItemList itemBeingDragged = _ItemList.FirstOrDefault(i => i.IsBeingDragged);
            // Only the hovered item is highlighted, never the dragged item itself.
            _ItemList.ForEach(i => i.IsBeingDraggedOver = item == i && item != itemBeingDragged);
        }

        /// <summary>
        /// Marks the item passed in as dragged and clears the flag on the rest. OnItemDropped and
        /// OnItemDraggedOver find it again only through this flag.
        /// </summary>
        private void OnItemDragged(ForShopItemList item)
        {
            _ItemList.ForEach(i => i.IsBeingDragged = item == i);
        }

        #region SharedCommand

        /// <summary>
        /// Pull-to-refresh reuses LoadAds, which sets IsRefresh true at its start and false at its
        /// end.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return new Command(LoadAds);
            }
        }

        public bool IsRefresh
        {
            get { return _IsRefresh; }
            set 
            { 
                _IsRefresh = value; 
                // This Task.Delay is not awaited, so it does not postpone the notification.
                Task.Delay(3000);
                OnPropertyChanged("IsRefresh"); 
            }
        }

        /// <summary>
        /// Rebuilds ItemList from the API for the current RegKey. IsRefresh stays true for the
        /// whole call and is set false at the end on every path that returns normally, including
        /// offline and empty results.
        /// </summary>
        public async void LoadAds()
        {
            IsRefresh = true;
            // The list is cleared before the connectivity check, so going offline leaves it empty.
            ItemList.Clear();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string status;
                // A null or empty table leaves ItemList empty and shows no message.
                DataTable data = await DBServices.Api_DtTable(DBController.UriGetAllItemByShop(DBController.RegKey));
                if (data != null && data.Rows.Count > 0) //result from api is not null
                {
                    // The columns are read by position, 0 to 27, so the API's column order must
                    // match these indexes.
                    DBController.ReturnColumns(data);
                    foreach (DataRow row in data.Rows)
                    {
                        // Column 21 holds the approval code: "1" approved, "2" needs editing,
                        // anything else is shown as pending.
                        switch (row[21].ToString())
                        {
                            case "1": status = "Approved."; break;
                            case "2": status = "Editing require!"; break;
                            default: status = "Pending..."; break;
                        }
                        // CountNumber is the 1-based row index, so the third row shows "3".
                        // start_day is turned into period text by ControlFuncs.GetPeriod, while
                        // end_day is kept as the raw column text.
                        ItemList.Add(new ForShopItemList
                        {
                            CountNumber = (data.Rows.IndexOf(row) + 1).ToString(),
                            AID = row[0].ToString(), name = row[1].ToString(),
                            price = row[2].ToString(), min_price = row[3].ToString(),
                            description = row[4].ToString(), img = row[5].ToString(),
                            category_id = row[6].ToString(), categoryName = row[7].ToString(),
                            subcategory_id = row[8].ToString(), subcategoryName = row[9].ToString(),
                            childcategory_id = row[10].ToString(), childcategory_name = row[11].ToString(),
                            brand = row[12].ToString(), discount_per = row[13].ToString(),
                            rkey = row[14].ToString(), day_limit = row[15].ToString(),
                            start_day = ControlFuncs.GetPeriod(Convert.ToDateTime(row[16])), 
                            end_day = row[17].ToString(),
                            is_promote = row[18].ToString(), like_count = row[19].ToString(),
                            view_count = row[20].ToString(), is_approved = status,
                            note = row[22].ToString(), is_wholesale = row[23].ToString(),
                            type_id = row[24].ToString(), type = row[25].ToString(),
                            position = row[26].ToString(), itemuri = row[27].ToString()
                        });
                    }
                    // The loaded posts are cached locally, which is what SearchItems reads from.
                    DBServiceLite.AddAll(ItemList);
                }
            }
            else 
            {
                await Application.Current.MainPage.DisplayAlert("Internet Problem", "အင်တာနက် ချိတ်ဆက်ပါ။", "OK");
            }
            IsRefresh = false;
        }

        /// <summary>
        /// Shares the item's itemuri link. For Share, Update and Delete the account check runs
        /// before the sound plays, so a blocked tap is silent; GoToAds and GoToQAds play the sound
        /// first.
        /// </summary>
        public Command<ForShopItemList> ShareCommand
        {
            get
            {
                return new Command<ForShopItemList>(async (obj) =>
                {
                    // Blocked when the account is not activated or carries any reason text. The
                    // same check guards update, new post, quick post and delete.
                    if (DBController.shopdata.is_activate == "0" || !string.IsNullOrEmpty(DBController.shopdata.reason))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Your account must be activated to use this feature!", "OK");
                        return;
                    }
                    ControlFuncs.PlayAudio();
                    // A null parameter does nothing beyond the sound.
                    if (obj != null)
                    {
                        await ControlFuncs.ShareUri(obj.itemuri, "Share item link");
                    }

                });
            }
        }

        public Command<ForShopItemList> UpdateCommand
        {
            get
            {
                return new Command<ForShopItemList>(async (obj) =>
                {
                    if (DBController.shopdata.is_activate == "0" || !string.IsNullOrEmpty(DBController.shopdata.reason))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Your account must be activated to use this feature!", "OK");
                        return;
                    }
                    ControlFuncs.PlayAudio();
                    if (obj != null)
                    {
                        // IsQuickAd is a shared flag set to "Normal" before AddAds opens, here and
                        // in GoToAdsCommand.
                        DBController.IsQuickAd = "Normal";
                        // Update mode reuses AddAds with the chosen row preselected.
                        AddAdsViewModel addAdsViewModel = new AddAdsViewModel { SelectedRow = obj, InsertOrUpdate = "Update", Title = "ပြင်ဆင်ရန်" };
                        AddAds addAds = new AddAds { BindingContext = addAdsViewModel };
                        await Application.Current.MainPage.Navigation.PushAsync(addAds);
                    }

                });
            }
        }

        /// <summary>
        /// Opens AddAds for a new post, with no preselected row and no view model set here, unlike
        /// UpdateCommand.
        /// </summary>
        public Command GoToAdsCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    if (DBController.shopdata.is_activate == "0" || !string.IsNullOrEmpty(DBController.shopdata.reason))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Your account must be activated to use this feature!", "OK");
                        return;
                    }
                    DBController.IsQuickAd = "Normal";
                    await Application.Current.MainPage.Navigation.PushAsync(new AddAds());
                });
            }
        }

        /// <summary>
        /// Opens the inline quick-post panel instead of a new page; PickPhotoCommand, PostCommand
        /// and CancelCommand all work on it.
        /// </summary>
        public Command GoToQAdsCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    if (DBController.shopdata.is_activate == "0" || !string.IsNullOrEmpty(DBController.shopdata.reason))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Your account must be activated to use this feature!", "OK");
                        return;
                    }
                    // Shows the quick-post panel with the placeholder cover until a photo is
                    // picked.
                    CoverImgVisible = true;
                    QuickPostVisible = true;
                });
            }
        }
        private bool _QuickPostVisible;
        public bool QuickPostVisible
        {
            get { return _QuickPostVisible; }
            set { _QuickPostVisible = value; OnPropertyChanged("QuickPostVisible"); }
        }

        /// <summary>
        /// Holds the picked photo's bytes, not a file path. Null means no photo, which PostCommand
        /// checks before posting.
        /// </summary>
        private byte[] _ImagePath;
        public byte[] ImagePath
        {
            get { return _ImagePath; }
            set { _ImagePath = value; OnPropertyChanged("ImagePath"); }
        }

        private String _ItemName;
        public String ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; OnPropertyChanged("ItemName"); }
        }

        /// <summary>
        /// True while no photo is picked, so the placeholder shows. PickPhotoCommand sets it false
        /// once a photo is loaded.
        /// </summary>
        private bool _CoverImgVisible;
        public bool CoverImgVisible
        {
            get { return _CoverImgVisible; }
            set { _CoverImgVisible = value; OnPropertyChanged("CoverImgVisible"); }
        }

        /// <summary>
        /// Lets the user pick one photo. A cancelled pick returns null and leaves the current photo
        /// and placeholder as they were.
        /// </summary>
        public Command PickPhotoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ControlFuncs.PlayAudio();
                    try
                    {
                        FileResult file = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "ပုံရွေးပါ" });

                        if (file != null)
                        {
                            // The stream is read fully into a byte array first, because the
                            // resizer takes and returns bytes.
                            ImagePath = ControlFuncs.ConvertStreamtoBytes(await file.OpenReadAsync());
                            // The picked photo is resized to 500x500 through the platform service
                            // before it is stored as base64.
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

        /// <summary>
        /// Discards the quick post through ClearFunction, which hides the panel, empties the name
        /// and drops the photo.
        /// </summary>
        public Command CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    ControlFuncs.PlayAudio();
                    ClearFunction();
                });
            }
        }

        private bool _IsLoading;
        public bool IsLoading
        {
            get { return _IsLoading; }
            set { _IsLoading = value; OnPropertyChanged("IsLoading"); }
        }

        /// <summary>
        /// Validates the panel, builds a ShopItem and sends it to the add-item endpoint. IsLoading
        /// is set first and reset on every early return and on both result branches.
        /// </summary>
        public Command PostCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsLoading = true;
                    ControlFuncs.PlayAudio();
                    if (ImagePath == null)
                    {
                        IsLoading = false;
                        await Application.Current.MainPage.DisplayAlert("Error!", "ပုံထည့်ပါ။", "OK");
                        return;
                    }
                    if (string.IsNullOrEmpty(ItemName))
                    {
                        IsLoading = false;
                        await Application.Current.MainPage.DisplayAlert("Error!", "ပစ္စည်းအမည် ဖြည့်စွက်ပါ။", "OK");
                        return;
                    }
                    // The name and photo are the only fields taken from the panel; the photo is
                    // sent as base64 of the resized bytes.
                    ShopItem shopdata = new ShopItem();
                    shopdata.name = ItemName;
                    shopdata.img = Convert.ToBase64String(ImagePath);
                    shopdata.rkey = DBController.RegKey;
                    // Quick posts always use these fixed category, subcategory and child category
                    // ids.
                    shopdata.category_id = "53";
                    shopdata.subcategory_id = "208";
                    shopdata.childcategory_id = "38";

                    // Offline, the Status stays null, so no result dialog is shown below.
                    Response response = new Response();

                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // A Status of "0" means success, as in DeleteAds.
                        response = await DBServices.Insert(shopdata, DBController.UriAddItem);
                    }
                    else
                    {
                        IsLoading = false;
                        await Application.Current.MainPage.DisplayAlert("Internet Problem", "အင်တာနက် ချိတ်ဆက်ပါ။", "OK");
                    }

                    if (response.Status != null)
                    {
                        if (response.Status == "0")
                        {
                            await Application.Current.MainPage.DisplayAlert("Success!", response.Message, "OK");
                            ClearFunction();
                            // A successful post refreshes the list from the API.
                            LoadAds();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error!", response.Message, "OK");
                            // On failure the panel closes but ItemName and ImagePath are kept.
                            // Reopening the panel shows the placeholder again while the earlier
                            // input is still held.
                            CoverImgVisible = false;
                            QuickPostVisible = false;
                            IsLoading = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Resets the quick-post panel to its starting state: hidden, not loading, no name and no
        /// photo, with the placeholder shown for the next open.
        /// </summary>
        private void ClearFunction()
        {
            IsLoading = false;
            CoverImgVisible = true;
            QuickPostVisible = false;
            ItemName = "";
            ImagePath = null;
            CoverImgVisible = true;
        }
        #endregion

        #region NonShared
        /// <summary>
        /// Asks for confirmation before deleting; a No answer or a null item leaves everything as
        /// it is.
        /// </summary>
        public Command<ForShopItemList> DeleteCommand
        {
            get
            {
                return new Command<ForShopItemList>(async (obj) =>
                {
                    if (DBController.shopdata.is_activate == "0" || !string.IsNullOrEmpty(DBController.shopdata.reason))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Your account must be activated to use this feature!", "OK");
                        return;
                    }
                    ControlFuncs.PlayAudio();
                    if (obj != null)
                    {
                        bool success = await Application.Current.MainPage.DisplayAlert("Confirmation!", "ဖျက်မှာသေချာပြီလား?", "Yes", "No");
                        if (success)
                        {
                            // DeleteAds is async void and not awaited, so the command completes
                            // before the server answers.
                            DeleteAds(obj);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Sends the whole item to the delete URL built from its AID through DBServices.Insert. On
        /// status "0" the list is reloaded from the API so the deleted post disappears; otherwise
        /// the server's message is shown and the list is left unchanged.
        /// </summary>
        private async void DeleteAds(ForShopItemList obj)
        {
            Response response = await DBServices.Insert(obj, DBController.UriDeleteItemById(obj.AID));
            if (response.Status == "0")
            {
                await Application.Current.MainPage.DisplayAlert("Success!", "Item successfully Deleted!!", "OK");
                LoadAds();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error!", response.Message, "OK");
            }
        }

        #endregion
    }
}
