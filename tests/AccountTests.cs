using System;
using System.IO;
using System.Linq;
using System.Threading;
using MyAdsPoster.Controllers;
using MyAdsPoster.ViewModels;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace MyAdsPoster.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Starts with 09 so it passes the prefix check exercised in
        /// RegisterRefusesWhatItsChecksCatch. Sms, SeedShop and the Store lookups all key on this
        /// same number.
        /// </summary>
        const string Phone = "09123456789";

        /// <summary>
        /// Fills every Register field with valid values, leaving the page ready to submit; tests
        /// then change single fields to trip each check.
        /// </summary>
        static void FillRegister(AppSession app)
        {
            app.Tap("Create New Account");
            var vm = (RegisterViewModel)app.WaitForPage<Views.Register>().BindingContext;
            // AddPhoto puts an 800 by 600 picture in the gallery, tapping the first tappable Grid
            // opens the picker, and the wait ends once the view model holds a path.
            app.PickPhoto<Grid>(() => vm.ImagePath != null);
            app.Type("ဖုန်း", Phone);
            app.Type("Password", "secret1");
            app.Type("Confirm Password", "secret1");
            app.Type("ဆိုင်အမည်", "Golden Tea");
            // Set on the main thread because the control belongs to the page; the register test
            // later expects this box to give is_restaurant "1".
            AppSession.OnMain(() => app.Find<CheckBox>().IsChecked = true);
            // Pick waits until the picker's items hold the choice, so lists filled from the server
            // have time to load.
            app.Pick("ဆိုင်အမျိုးအစား", "Tea shop");
            app.Type("လိပ်စာ", "5 Pagoda Road");
            app.Pick("လီ/ကား", "Retail");
            // Division is picked before township because the township picker's items are expected
            // to follow the chosen division.
            app.Pick("ပြည်နယ်/တိုင်း", "Yangon");
            app.Pick("မြို့နယ်", "Bahan");
        }

        [Fact]
        public void RegisterMakesTheShopWithItsLogo()
        {
            using (var app = new AppSession())
            {
                FillRegister(app);
                // A quick change of division and back: the late Mandalay reply adds no township.
                var division = app.Beside<Picker>("ပြည်နယ်/တိုင်း");
                var township = app.Beside<Picker>("မြို့နယ်");
                AppSession.OnMain(() =>
                {
                    // Both changes run in one main-thread call, so the Mandalay request is still
                    // pending when Yangon is chosen again.
                    division.SelectedIndex = division.Items.IndexOf("Mandalay");
                    division.SelectedIndex = division.Items.IndexOf("Yangon");
                });
                AppSession.WaitUntil(() => AppSession.Read(() => township.Items.Count) >= 2);
                // The pause after Yangon's townships arrive gives the slower Mandalay reply time
                // to land; if its townships were added, the exact two-item list below would not
                // match.
                Thread.Sleep(500);
                Assert.Equal(new[] { "Bahan", "Kamayut" }, AppSession.Read(() => township.Items.ToArray()));
                app.Pick("မြို့နယ်", "Bahan");
                var password = app.Beside<Entry>("Password");
                // The eye label's tap gesture toggles IsPassword on the Password entry, checked
                // both ways.
                var eye = app.Find<Label>(l => l.Text == "eye");
                AppSession.Tap(eye);
                Assert.False(password.IsPassword);
                AppSession.Tap(eye);
                Assert.True(password.IsPassword);

                app.Click("Continue To Register");
                // Sms waits for the "[sms] 09123456789 " line and returns its last word, the code,
                // which Answer queues as the reply to the app's code prompt.
                app.Answer(app.Sms(Phone));
                app.WaitFor("[alert] Success!");
                app.WaitForPage<Views.Login>();

                // The server's Store is read directly, so these checks see what the app uploaded
                // rather than what the page shows.
                var shop = app.Market.Store.Shop(Phone);
                Assert.Equal("Golden Tea", shop.name);
                Assert.Equal("Tea shop", shop.shop_category);
                Assert.Equal("1", shop.is_restaurant);
                Assert.Equal("Bahan", shop.township);
                Assert.Equal("secret1", app.Market.Store.Password(Phone));
                // The gallery photo was 800 by 600, so a 1000 by 500 logo shows the app resizes
                // the picked image before upload.
                using (var logo = SKBitmap.Decode(app.Market.Store.Image(shop.logo)))
                {
                    Assert.Equal(1000, logo.Width);
                    Assert.Equal(500, logo.Height);
                }
            }
        }

        /// <summary>
        /// Each check is tripped and then repaired, so the next submission fails only on the
        /// following check; the waits follow the order of the app's messages.
        /// </summary>
        [Fact]
        public void RegisterRefusesWhatItsChecksCatch()
        {
            using (var app = new AppSession())
            {
                FillRegister(app);
                app.Type("Confirm Password", "other");
                app.Click("Continue To Register");
                app.WaitFor("[alert] Error! | Password နှစ်ခု");
                app.Type("Confirm Password", "secret1");

                app.Type("လိပ်စာ", "");
                app.Click("Continue To Register");
                app.WaitFor("[alert] Error! | လိုအပ်သည်များ");
                app.Type("လိပ်စာ", "5 Pagoda Road");

                app.Type("ဖုန်း", "08123456789");
                app.Click("Continue To Register");
                // Matched without the "[alert]" prefix, so any console line holding this text ends
                // the wait.
                app.WaitFor("အား 09 ဖြင့်စတင်ပါရန်");
                app.Type("ဖုန်း", Phone);

                app.Click("Continue To Register");
                // The sent code is awaited but not used, so "000000x" is a wrong answer.
                app.Sms(Phone);
                app.Answer("000000x");
                app.WaitFor("[alert] Error! | Wrong OTP code!");

                app.Click("Continue To Register");
                app.Sms(Phone);
                // A null answer makes ReadLine return null, as from a closed prompt; the button
                // then enables again, the page stays on Register and no shop is created.
                app.Answer(null);
                var vm = (RegisterViewModel)app.Current.BindingContext;
                AppSession.WaitUntil(() => vm.BtnRegEnable);
                Assert.IsType<Views.Register>(app.Current);
                Assert.Null(app.Market.Store.Shop(Phone));
            }
        }

        [Fact]
        public void LogInOpensTheHomePageAndRemembersTheShop()
        {
            using (var app = new AppSession())
            {
                // SeedShop registers through the server API with this phone's device id, so this
                // login asks for no code.
                app.SeedShop(Phone, "secret1");
                // The first visible CheckBox on Login is the one whose state CheckedState is
                // expected to restore after restart.
                AppSession.OnMain(() => app.Find<CheckBox>().IsChecked = true);
                app.LogInHome(Phone, "secret1");

                // Restart relaunches the app with the same HOME, so whatever the app saved there
                // survives, as on a phone after closing the app.
                app.Restart();
                var vm = (LoginViewModel)app.WaitForPage<Views.Login>().BindingContext;
                Assert.Equal(Phone, vm.txtUName);
                Assert.Equal("secret1", vm.txtPwd);
                Assert.True(vm.CheckedState);
            }
        }

        [Fact]
        public void LogInFromAnotherDeviceConfirmsByCode()
        {
            using (var app = new AppSession())
            {
                // Registered with another device id, so logging in from this phone raises the
                // warning.
                app.SeedShop(Phone, "secret1", "another-device");
                app.LogIn(Phone, "secret1");
                app.WaitFor("[alert] Warning! | This shop is used on another device");
                // Answers are consumed in order: "y" accepts the warning, then the SMS code goes
                // to the code prompt.
                app.Answer("y");
                app.Answer(app.Sms(Phone));
                app.WaitForPage<Views.MainPage>();
                // Status "0" is the server's reply to an accepted login, made here with this
                // phone's device id; compare the "1" for an old password in the settings test.
                Assert.Contains("\"Status\":\"0\"", app.Post("/shop/login", new { rkey = Phone, password = "secret1", android_id = AppSession.DeviceId }));
            }
        }

        [Fact]
        public void LogInWarnsOnAWrongPasswordOrCodeAndACancelledPrompt()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1", "another-device");
                // A wrong password is refused before any device warning, so no answers are queued.
                app.LogIn(Phone, "wrong");
                app.WaitFor("[alert] Warning! | Wrong User name or Password!");

                app.LogIn(Phone, "secret1");
                app.Answer("y");
                app.Sms(Phone);
                app.Answer("123");
                app.WaitFor("[alert] Warning! | Wrong OTP code!");

                // The third attempt cancels the code prompt with a null answer; the login button
                // re-enables and the page remains Login.
                app.LogIn(Phone, "secret1");
                app.Answer("y");
                app.Sms(Phone);
                app.Answer(null);
                var vm = (LoginViewModel)app.Current.BindingContext;
                AppSession.WaitUntil(() => vm.BtnLoginEnable);
                Assert.IsType<Views.Login>(app.Current);
            }
        }

        [Fact]
        public void HomePageShowsTheBannerPackageAndExpiryAndOpensItsPages()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                // The wait covers the expiry and banner colour, which arrive after the page shows.
                var vm = (MainPageViewModel)app.LogInHome(Phone, "secret1").BindingContext;
                AppSession.WaitUntil(() => vm.ExpDate != null && vm.AdsStringColor != null);
                Assert.Equal("Post your ads for free this month!", vm.AdsString);
                Assert.Equal("#FF6600", vm.AdsStringColor);
                Assert.Equal("0 / 20", vm.PackageSize);
                Assert.Equal("#ff6600", vm.PackageColor);
                // A freshly seeded shop is expected to expire one year from today, in the page's
                // date format.
                Assert.Equal(DateTime.Today.AddYears(1).ToString("dd MMM yyyy"), vm.ExpDate);
                Assert.Equal("DarkGray", vm.ExpireColor);
                // Checks that the colour string actually reaches the banner label's TextColor.
                Assert.Equal(Color.FromHex("#FF6600"), app.Find<Label>(l => l.Text == vm.AdsString).TextColor);

                app.Click("My Shop");
                // DBController.shopdata holds the logged-in shop's data; the app prints
                // "[browser]" with each address it opens.
                app.WaitFor("[browser] " + DBController.shopdata.url);
                app.Click("Shop Site");
                app.WaitFor("[browser] https://www.shop.example/");
                app.Click("Posts");
                app.WaitForPage<Views.MyPosts>();
                // The test pops MyPosts itself on the main thread to return to MainPage.
                AppSession.OnMain(() => Application.Current.MainPage.Navigation.PopAsync());
                app.WaitForPage<Views.MainPage>();
                app.Click("Settings");
                app.WaitForPage<Views.Settings>();
            }
        }

        [Fact]
        public void SettingsChangeThePasswordAndShopAndShareContactReportAndUpdate()
        {
            using (var app = new AppSession())
            {
                app.SeedShop(Phone, "secret1");
                app.LogInHome(Phone, "secret1");
                app.Click("Settings");
                app.WaitForPage<Views.Settings>();

                app.Tap("Password ပြောင်းမည်");
                app.WaitForPage<Views.ChangePwd>();
                app.Type("Old Password", "secret1");
                app.Type("New Password", "secret2");
                app.Type("Confirm New Password", "secret2");
                app.Tap("Save");
                app.Answer(app.Sms(Phone));
                app.WaitFor("[alert] Success! | Password successfully changed!!");
                app.WaitForPage<Views.Settings>();
                // Both logins go straight to the server: the new password is accepted and the old
                // one refused.
                Assert.Contains("\"Status\":\"0\"", app.Post("/shop/login", new { rkey = Phone, password = "secret2", android_id = AppSession.DeviceId }));
                Assert.Contains("\"Status\":\"1\"", app.Post("/shop/login", new { rkey = Phone, password = "secret1", android_id = AppSession.DeviceId }));

                app.Tap("Edit Shop Info");
                var edit = (EditShopInfoViewModel)app.WaitForPage<Views.EditShopInfo>().BindingContext;
                // Pickers and logo fill in from the server after the page shows; the ids checked
                // match SeedShop's type_id, division_id and township_id.
                AppSession.WaitUntil(() => edit.TsSelectedItem != null && edit.ImagePath != null);
                Assert.Equal("1", edit.LiKarSelectedItem.Aid);
                Assert.Equal("1", edit.DivSelectedItem.Aid);
                Assert.Equal("2", edit.TsSelectedItem.Aid);
                Assert.Equal("Shop " + Phone, app.Beside<Entry>("ဆိုင်အမည်").Text);
                // Switching to Mandalay and back makes the township list reload twice before Bahan
                // is chosen.
                app.Pick("ပြည်နယ်/တိုင်း", "Mandalay");
                app.Pick("မြို့နယ်", "Chanayethazan");
                app.Pick("ပြည်နယ်/တိုင်း", "Yangon");
                app.Pick("မြို့နယ်", "Bahan");
                var oldLogo = edit.ImagePath;
                // Comparing with the previous path detects the new pick, since the seeded logo
                // already set ImagePath.
                app.PickPhoto<Image>(() => edit.ImagePath != oldLogo);
                app.Type("ဆိုင်အမည်", "New Name");
                app.Click("Save");
                app.WaitFor("[alert] Success! | Shop Information Updated!");
                var shop = app.Market.Store.Shop(Phone);
                Assert.Equal("New Name", shop.name);
                using (var logo = SKBitmap.Decode(app.Market.Store.Image(shop.logo)))
                    Assert.Equal(500, logo.Width);
                app.WaitForPage<Views.Settings>();

                app.Tap("Share Shop Link");
                app.WaitFor("[share] Share shop link " + shop.url);
                app.Tap("ဆက်သွယ်ရန်");
                app.WaitFor("[alert] ဆက်သွယ်ရန် | Phone : 09111222333  Address : No. 1, Market Street, Yangon | OK");

                app.Tap("Report Error");
                app.WaitForPage<Views.ErrorScreenshot>();
                Assert.Equal(AppSession.DeviceId, app.Find<Label>(l => l.Text == AppSession.DeviceId).Text);
                app.Click("Screenshot!");
                app.WaitFor("[alert] Screenshot Success!!");
                // The screenshot lands in HOME/Pictures, the same folder AddPhoto uses as the
                // gallery.
                Assert.True(File.Exists(Path.Combine(app.Home, "Pictures", "ESellerScreenShot.png")));
                app.WaitForPage<Views.Settings>();

                app.Tap("Check for update");
                app.WaitFor("[launcher] https://play.google.com/store/apps/details?id=com.excellent.eseller");
            }
        }

        /// <summary>
        /// Brings a logged-in shop to the confirmation of a Settings action and accepts it with
        /// "y"; the caller then waits for the page it opens.
        /// </summary>
        static void OpenAccountPage(AppSession app, string action)
        {
            app.SeedShop(Phone, "secret1");
            app.LogInHome(Phone, "secret1");
            app.Click("Settings");
            app.WaitForPage<Views.Settings>();
            app.Tap(action);
            app.WaitFor("[alert] Warning! | Do you really want");
            app.Answer("y");
        }

        /// <summary>
        /// Credentials plus the SMS code confirm the action; the code is queued as the answer to
        /// the prompt the button raises.
        /// </summary>
        static void ConfirmWithCode(AppSession app, string button)
        {
            app.Type("Enter Phone Number", Phone);
            app.Type("Password", "secret1");
            app.Click(button);
            app.Answer(app.Sms(Phone));
        }

        [Fact]
        public void DeactivateKeepsTheShopInactiveWithItsReason()
        {
            using (var app = new AppSession())
            {
                OpenAccountPage(app, "Deactivate Account");
                app.WaitForPage<Views.Deactivate>();
                // The radio labelled "High price" is expected to be stored as reason "High Price".
                AppSession.OnMain(() => app.Find<RadioButton>(r => (string)r.Content == "High price").IsChecked = true);
                ConfirmWithCode(app, "Deactivate");
                app.WaitFor("[alert] Warning! | Your account successfully deactivated!");
                app.WaitForPage<Views.Login>();
                Assert.Equal("0", app.Market.Store.Shop(Phone).is_activate);
                Assert.Equal("High Price", app.Market.Store.Shop(Phone).reason);

                app.LogIn(Phone, "secret1");
                app.WaitForPage<Views.MainPage>();
                // A deactivated shop can still log in; waiting for is_activate "0" ensures the
                // shop data has loaded before Settings is checked for hidden account entries.
                AppSession.WaitUntil(() => DBController.shopdata.is_activate == "0");
                app.Click("Settings");
                app.WaitForPage<Views.Settings>();
                Assert.DoesNotContain(AppSession.Visible(app.Current).OfType<Label>(), l => l.FormattedText?.ToString().Contains("Account") == true);
            }
        }

        [Fact]
        public void DeleteAccountRemovesTheShop()
        {
            using (var app = new AppSession())
            {
                OpenAccountPage(app, "Delete Account");
                app.WaitForPage<Views.DeleteAccount>();
                ConfirmWithCode(app, "Delete Account");
                app.WaitFor("[alert] Warning! | Your account successfully deleted!");
                app.WaitForPage<Views.Login>();
                Assert.Null(app.Market.Store.Shop(Phone));
                app.LogIn(Phone, "secret1");
                app.WaitFor("[alert] Warning! | Wrong User name or Password!");
            }
        }

        [Fact]
        public void DeactivateRefusesTheTestAccountAndEmptyFields()
        {
            using (var app = new AppSession())
            {
                OpenAccountPage(app, "Deactivate Account");
                app.WaitForPage<Views.Deactivate>();
                app.Click("Deactivate");
                app.WaitFor("[alert] Warning! | Please fill the user name and password!");
                // Separators are expected to be dropped before the test-account check, since the
                // refusal appears and no SMS to 09000000000 is printed.
                app.Type("Enter Phone Number", "09-000.000,000");
                app.Type("Password", "secret1");
                app.Click("Deactivate");
                app.WaitFor("[alert] Warning! | This TEST Account cannot be deactivated!");
                Assert.False(app.Printed("[sms] 09000000000"));
                // Nothing reached the server, so the seeded shop stays active.
                Assert.Equal("1", app.Market.Store.Shop(Phone).is_activate);
            }
        }
    }
}
