/*
 * End-to-end tests for the My Posts list and the add and edit page, run through an AppSession that
 * hosts the app against a test market. Each test seeds a shop and, if it needs them, items through
 * `Post`, then logs in and opens the list with `OpenMyPosts`. It then works the UI by clicking,
 * typing, picking, tapping, or firing the swipe items and drag gestures of a card built with
 * `Card`. Results are checked on the view models and directly in `Market.Store`. Asynchronous
 * updates are awaited with `WaitUntil` or `WaitFor` before asserting, and UI mutations are wrapped
 * in `OnMain`.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using MyAdsPoster.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace MyAdsPoster.Tests
{
    public class PostsTests
    {
        /// <summary>
        /// The shop's phone number, used as the login, as the rkey of seeded items and as the key
        /// for reading the shop's items back from the store.
        /// </summary>
        const string Phone = "09123456789";

        /// <summary>
        /// A 60-character description, which the save checks accept; the required-field test shows
        /// that a 9-character one is refused.
        /// </summary>
        static string Description => new string('d', 60);

        /// <summary>
        /// Adds an item through the /set/item endpoint without the UI, with a 20x20 photo sent as
        /// Base64. The category ids 1, 10 and 100 and type_id are what the edit test expects the
        /// pickers to be preselected with; seeding type "2" there yields LiKarSelectedItem.Aid "2".
        /// </summary>
        static void SeedItem(AppSession app, string name, string type = "1") =>
            app.Post("/set/item", new
            {
                name, price = "1500", min_price = "", img = Convert.ToBase64String(File.ReadAllBytes(app.AddPhoto(20, 20))), description = Description,
                brand = "Acme", category_id = "1", subcategory_id = "10", childcategory_id = "100", type_id = type, rkey = Phone, discount_per = "5"
            });

        /// <summary>
        /// Waits for the exact item count and for the child-category and LiKar lists, so later
        /// picks and swipes do not race the page's loading.
        /// </summary>
        static MyPostsViewModel OpenMyPosts(AppSession app, int items)
        {
            app.LogInHome(Phone, "secret1");
            app.Click("Posts");
            var vm = (MyPostsViewModel)app.WaitForPage<Views.MyPosts>().BindingContext;
            AppSession.WaitUntil(() => vm.ItemList.Count == items && DBController.ChildCatgList.Count > 0 && DBController.LiKarList.Count > 0);
            return vm;
        }

        /// <summary>
        /// The card the list shows for the item, with its swipe items and drag and drop.
        /// </summary>
        static View Card(AppSession app, ForShopItemList item)
        {
            var list = app.Find<CollectionView>();
            // Building a fresh card from the list's ItemTemplate gives a card bound to exactly the
            // chosen item, whatever rows the list has realized.
            var card = (View)((DataTemplate)list.ItemTemplate).CreateContent();
            card.BindingContext = item;
            return card;
        }

        /// <summary>
        /// Fires the right-side swipe item at index on the item's card; the tests use 0 for delete,
        /// 1 for edit and 2 for share.
        /// </summary>
        static void Swipe(AppSession app, ForShopItemList item, int index)
        {
            var swipeItem = (SwipeItem)AppSession.Visible(Card(app, item)).OfType<SwipeView>().First().RightItems[index];
            // Activation goes through IMenuItemController.Activate, the same entry point a user's
            // tap on the swipe item uses.
            AppSession.OnMain(() => ((IMenuItemController)swipeItem).Activate());
        }

        /// <summary>
        /// Setting IsRefreshing on the page's RefreshView starts the same reload that a pull
        /// gesture would.
        /// </summary>
        static void Refresh(AppSession app) => AppSession.OnMain(() => app.Find<RefreshView>().IsRefreshing = true);

        [Fact]
        public void MyPostsListsSearchesAndRefreshes()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                SeedItem(app, "Red shirt");
                SeedItem(app, "Blue shoes");
                var vm = OpenMyPosts(app, 2);
                var first = vm.ItemList[0];
                // CountNumber is each row's 1-based position as a string, in list order.
                Assert.Equal(new[] { "1", "2" }, vm.ItemList.Select(i => i.CountNumber));
                Assert.Equal("Red shirt", first.name);
                Assert.Equal("1500", first.price);
                Assert.Equal("0", first.view_count);
                Assert.Equal("0", first.like_count);
                // A fresh item's start_day comes from GetPeriod, so seconds after seeding it reads
                // "... seconds ago"; unreviewed items show "Pending..." in Red.
                Assert.EndsWith("seconds ago", first.start_day);
                Assert.Equal("Pending...", first.is_approved);
                Assert.Equal("Red", first.pendingcolor);

                // Review sets an item's status: item 1 gets "1", shown as "Approved." in Green;
                // item 2 gets "2" with a note, shown as "Editing require!" with the note made
                // visible.
                app.Market.Store.Review("1", "1");
                app.Market.Store.Review("2", "2", "Take a sharper photo");
                Refresh(app);
                // The wait is on the first item's status as well as the count, because the reload
                // replaces items asynchronously.
                AppSession.WaitUntil(() => vm.ItemList.Count == 2 && vm.ItemList[0].is_approved == "Approved.");
                Assert.Equal("Green", vm.ItemList[0].pendingcolor);
                Assert.Equal("Editing require!", vm.ItemList[1].is_approved);
                Assert.Equal("Take a sharper photo", vm.ItemList[1].note);
                Assert.True(vm.ItemList[1].noteVisible);

                // The filter applies as soon as the text changes, so no wait is needed; "Blu"
                // keeps only "Blue shoes".
                app.Type("Search item name here....", "Blu");
                Assert.Equal(new[] { "Blue shoes" }, vm.ItemList.Select(i => i.name));
                // The clear button is the Frame with a gesture recognizer whose content is a Label
                // "X"; tapping it empties Search and brings back both items.
                AppSession.Tap(app.Find<Frame>(f => f.GestureRecognizers.Count > 0 && f.Content is Label l && l.Text == "X"));
                Assert.Equal("", vm.Search);
                Assert.Equal(2, vm.ItemList.Count);
            }
        }

        /// <summary>
        /// Fills every field the save checks look at. The description is entered on a separate
        /// AddDesc page, reached by tapping the BoxView that has a gesture recognizer; OK returns
        /// to AddAds with the text in vm.txtDesc.
        /// </summary>
        static void FillNewPost(AppSession app, string name)
        {
            var vm = (AddAdsViewModel)app.Current.BindingContext;
            app.PickPhoto<Grid>(() => vm.ImagePath != null);
            app.Type("အမည်", name);
            AppSession.Tap(app.Find<BoxView>(b => b.GestureRecognizers.Count > 0));
            app.WaitForPage<Views.AddDesc>();
            AppSession.OnMain(() => app.Find<Editor>().Text = Description);
            app.Click("OK");
            app.WaitForPage<Views.AddAds>();
            Assert.Equal(Description, vm.txtDesc);
            app.Type("Brand", "Acme");
            app.Pick("Category", "Clothes");
            app.Pick("Sub Category", "Shirts");
            app.Pick("Child Category", "Women's shirts");
            app.Pick("လီ/ကား", "Wholesale");
            app.Type("ဈေးနှုန်း", "2500");
            app.Type("Discount", "10");
        }

        [Fact]
        public void NewPostIsStoredAndListed()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                var list = OpenMyPosts(app, 0);
                app.Click("Detail Post");
                var vm = (AddAdsViewModel)app.WaitForPage<Views.AddAds>().BindingContext;
                FillNewPost(app, "Silk blouse");
                // A successful save raises the alert, then resets the form: the image is cleared
                // and the name emptied.
                app.Click("Save");
                app.WaitFor("[alert] Success! | Your item \"Silk blouse\" is posted");
                AppSession.WaitUntil(() => vm.ImagePath == null);
                Assert.Equal("", vm.txtName);

                var item = app.Market.Store.ItemsOfShop(Phone).Single();
                // Picking "Wholesale" is stored as is_wholesale "1", and a new post starts with
                // is_approved "0".
                Assert.Equal(new[] { "Silk blouse", Description, "Acme", "Women's shirts", "1", "2500", "10", "0" },
                    new[] { item.name, item.description, item.brand, item.childcategory_name, item.is_wholesale, item.price, item.discount_per, item.is_approved });
                // Going back to My Posts reloads the list, which then shows the new item.
                AppSession.OnMain(() => Application.Current.MainPage.Navigation.PopAsync());
                AppSession.WaitUntil(() => list.ItemList.Count == 1);
                Assert.Equal("Silk blouse", list.ItemList[0].name);
            }
        }

        /// <summary>
        /// Each Save is refused with the message of the first unmet check, which proves the order:
        /// photo, name, description length, brand, category, sub category, child category, then the
        /// LiKar choice.
        /// </summary>
        [Fact]
        public void NewPostChecksEachRequiredField()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                OpenMyPosts(app, 0);
                app.Click("Detail Post");
                var vm = (AddAdsViewModel)app.WaitForPage<Views.AddAds>().BindingContext;
                Action<string> refused = message =>
                {
                    app.Click("Save");
                    app.WaitFor("[alert] Error! | " + message);
                };
                refused("ပုံထည့်ပါ။");
                app.PickPhoto<Grid>(() => vm.ImagePath != null);
                refused("ပစ္စည်းအမည် ဖြည့်စွက်ပါ။");
                app.Type("အမည်", "Silk blouse");
                // The description is set on the view model directly here, skipping the AddDesc
                // page.
                AppSession.OnMain(() => vm.txtDesc = "too short");
                refused("ဖော်ပြချက်များအား");
                AppSession.OnMain(() => vm.txtDesc = Description);
                refused("Brand ဖြည့်စွက်ပါ။");
                app.Type("Brand", "Acme");
                refused("Category ဖြည့်စွက်ပါ။");
                app.Pick("Category", "Clothes");
                refused("Sub Category ဖြည့်စွက်ပါ။");
                app.Pick("Sub Category", "Shirts");
                refused("Child Category ဖြည့်စွက်ပါ။");
                app.Pick("Child Category", "Men's shirts");
                refused("လက်လီ၊ လက်ကား");
                // None of the refused saves reached the store.
                Assert.Empty(app.Market.Store.ItemsOfShop(Phone));
            }
        }

        /// <summary>
        /// Quick Post opens a panel inside MyPostsViewModel instead of a new page, and it asks only
        /// for a photo and a name.
        /// </summary>
        [Fact]
        public void QuickPostUsesTheFixedCategoriesAndCancelClearsThePanel()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                var vm = OpenMyPosts(app, 0);
                app.Click("Quick Post");
                AppSession.WaitUntil(() => vm.QuickPostVisible);
                app.Type("အမည်", "Old radio");
                app.Tap("Cancel");
                // Cancel hides the panel and clears the name typed into it.
                Assert.False(vm.QuickPostVisible);
                Assert.Equal("", vm.ItemName);

                app.Click("Quick Post");
                app.PickPhoto<Grid>(() => vm.ImagePath != null);
                app.Type("အမည်", "Old radio");
                app.Tap("OK");
                app.WaitFor("[alert] Success! | Your item \"Old radio\" is posted");
                var item = app.Market.Store.ItemsOfShop(Phone).Single();
                // A quick post gets these fixed category ids and the child name "Quick posts"
                // without any picker being used.
                Assert.Equal(new[] { "53", "208", "38", "Quick posts" }, new[] { item.category_id, item.subcategory_id, item.childcategory_id, item.childcategory_name });
                AppSession.WaitUntil(() => vm.ItemList.Count == 1 && !vm.QuickPostVisible);
            }
        }

        [Fact]
        public void EditOpensTheItemAndSavesTheChange()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                SeedItem(app, "Red shirt", "2");
                var list = OpenMyPosts(app, 1);
                // Swipe index 1 opens AddAds in "Update" mode, prefilled from the seeded item's
                // name, photo, category ids and type.
                Swipe(app, list.ItemList[0], 1);
                var vm = (AddAdsViewModel)app.WaitForPage<Views.AddAds>().BindingContext;
                Assert.Equal("Update", vm.InsertOrUpdate);
                Assert.Equal("Red shirt", vm.txtName);
                Assert.Equal(new[] { "1", "10", "100", "2" }, new[] { vm.SelectedCatg.aid, vm.SelectedSubCatg.aid, vm.SelectedChildCatg.aid, vm.LiKarSelectedItem.Aid });
                Assert.NotNull(vm.ImagePath);
                // Switching the sub category away and back before choosing the child checks that
                // the child choice saved is the final one.
                app.Pick("Sub Category", "Shoes");
                app.Pick("Child Category", "Sneakers");
                app.Pick("Sub Category", "Shirts");
                app.Pick("Child Category", "Women's shirts");
                app.Type("အမည်", "Red shirt XL");
                app.Click("Save");
                app.WaitFor("[alert] Success!");
                // After an update the app returns to My Posts.
                app.WaitForPage<Views.MyPosts>();
                var item = app.Market.Store.ItemsOfShop(Phone).Single();
                Assert.Equal(new[] { "Red shirt XL", "Women's shirts" }, new[] { item.name, item.childcategory_name });

                // Edited while the categories are still loading, they are fetched more than once;
                // one copy stays.
                AppSession.WaitUntil(() => list.ItemList.Count == 1);
                // Clearing CatgList makes the next edit load the categories again while the list
                // is still reloading.
                AppSession.OnMain(() => DBController.CatgList.Clear());
                Swipe(app, list.ItemList[0], 1);
                app.WaitForPage<Views.AddAds>();
                AppSession.WaitUntil(() => DBController.CatgList.Count >= 3);
                // The pause gives any duplicate load time to land; the count must still be exactly
                // three, so repeated loads must not append copies.
                Thread.Sleep(500);
                Assert.Equal(3, DBController.CatgList.Count);
            }
        }

        [Fact]
        public void DeleteRemovesTheItem()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                SeedItem(app, "Red shirt");
                SeedItem(app, "Blue shoes");
                var list = OpenMyPosts(app, 2);
                // Swipe index 0 asks for confirmation first, and answering "y" deletes the item.
                Swipe(app, list.ItemList[0], 0);
                app.WaitFor("[alert] Confirmation!");
                app.Answer("y");
                app.WaitFor("[alert] Success! | Item successfully Deleted!!");
                AppSession.WaitUntil(() => list.ItemList.Count == 1);
                Assert.Equal("Blue shoes", list.ItemList[0].name);
                // The store renumbers the remaining item: "Blue shoes" moves from position 2 to
                // position 1.
                Assert.Equal("1", app.Market.Store.ItemsOfShop(Phone).Single().position);
            }
        }

        [Fact]
        public void ShareIsOfferedOnApprovedItemsAndSharesTheLink()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                SeedItem(app, "Red shirt");
                // Only an approved item shows the share swipe item, so the item is approved before
                // the list opens.
                app.Market.Store.Review("1", "1");
                var list = OpenMyPosts(app, 1);
                var share = (SwipeItem)AppSession.Visible(Card(app, list.ItemList[0])).OfType<SwipeView>().First().RightItems[2];
                Assert.True(share.IsVisible);
                Swipe(app, list.ItemList[0], 2);
                // Sharing emits the item's itemuri exactly as the store holds it.
                app.WaitFor("[share] Share item link " + app.Market.Store.ItemsOfShop(Phone)[0].itemuri);
            }
        }

        [Fact]
        public void ReorderMovesTheItemOnTheServerAndInTheList()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                SeedItem(app, "A");
                SeedItem(app, "B");
                SeedItem(app, "C");
                var list = OpenMyPosts(app, 3);
                // The drag recognizer sits on an inner view of the dragged card, while the drop
                // recognizer is on the target card's root.
                var dragged = AppSession.Visible(Card(app, list.ItemList[2])).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<DragGestureRecognizer>().First();
                var target = Card(app, list.ItemList[0]).GestureRecognizers.OfType<DropGestureRecognizer>().First();
                // Drag start and drop run in one main-thread block, so the drop always sees the
                // drag that was started; moving C onto A gives C, A, B.
                AppSession.OnMain(() =>
                {
                    dragged.DragStartingCommand.Execute(dragged.DragStartingCommandParameter);
                    target.DropCommand.Execute(target.DropCommandParameter);
                });
                Assert.Equal(new[] { "C", "A", "B" }, list.ItemList.Select(i => i.name));
                // The reordered list is renumbered 1 to 3, and the server's order matches the
                // list.
                Assert.Equal(new[] { "1", "2", "3" }, list.ItemList.Select(i => i.CountNumber));
                Assert.Equal(new[] { "C", "A", "B" }, app.Market.Store.ItemsOfShop(Phone).Select(i => i.name));
            }
        }

        [Fact]
        public void AnInactiveAccountCannotPostEditDeleteOrShare()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                SeedItem(app, "Red shirt");
                app.Market.Store.Review("1", "1");
                // The OTP is requested first, and Sms reads the code sent to the phone, which the
                // deactivation request needs.
                app.Post("/get/otp", new { phone = Phone });
                app.Post("/deactivate/shop/" + Phone, new { otp = app.Sms(Phone), reason = "Bad Services" });
                var list = OpenMyPosts(app, 1);
                AppSession.WaitUntil(() => DBController.shopdata.is_activate == "0");
                const string refused = "[alert] Error | Your account must be activated to use this feature!";
                app.Click("Detail Post");
                app.WaitFor(refused);
                app.Click("Quick Post");
                app.WaitFor(refused);
                // Indexes 0 to 2 cover delete, edit and share; each is refused with the same
                // alert.
                for (int swipe = 0; swipe < 3; swipe++)
                {
                    Swipe(app, list.ItemList[0], swipe);
                    app.WaitFor(refused);
                }
                // Nothing navigated away, the quick panel stayed hidden and the item is still
                // stored.
                Assert.IsType<Views.MyPosts>(app.Current);
                Assert.False(list.QuickPostVisible);
                Assert.Single(app.Market.Store.ItemsOfShop(Phone));
            }
        }
    }
}
