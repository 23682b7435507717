/*
 * Starting the app must print the Splash page, then show Login bound to a LoginViewModel, with
 * DBController.DeviceId set to AppSession.DeviceId as 16 lowercase hex digits.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.ViewModels;
using Xunit;

namespace MyAdsPoster.Tests
{
    public class StartTests
    {
        [Fact]
        public void ThePhoneOpensTheSplashThenLoginWithTheHeadsDeviceId()
        {
            using (var app = new AppSession())
            {
                Assert.True(app.Printed("[page] Splash"));
                var login = app.WaitForPage<Views.Login>();
                Assert.IsType<LoginViewModel>(login.BindingContext);
                AppSession.WaitUntil(() => DBController.DeviceId != null);
                Assert.Equal(AppSession.DeviceId, DBController.DeviceId);
                Assert.Matches("^[0-9a-f]{16}$", DBController.DeviceId);
            }
        }
    }
}
