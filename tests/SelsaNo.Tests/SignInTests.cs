/*
 * Drives the sign-in screens through their view models and named buttons on a started test phone.
 * It then checks the page on top, any alerts and the properties the app stored. Operator sign-in,
 * typed or scanned store codes and market-user sign-in are each tried with accepted and refused
 * input. Refused cases expect the page to stay put and nothing to be stored. The Backend fixture
 * supplies the server URL, which a test may point elsewhere and must set back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelsaNo.Pages;
using SelsaNo.Services;
using SelsaNo.Services.Navigation;
using SelsaNo.ViewModels;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace SelsaNo.Tests
{
    /// <summary>Operator sign-in, store code and market-user sign-in against the backend stand-in.</summary>
    public class SignInTests : IClassFixture<Backend>
    {
        /// <summary>
        /// Kept so a test can restore the fixture's server URL after pointing the app at another
        /// address.
        /// </summary>
        readonly Backend _backend;

        public SignInTests(Backend backend) => _backend = backend;

        /// <summary>
        /// Reads a stored property on the phone and gives null for a missing key, so the absence of
        /// a key can be asserted.
        /// </summary>
        static object Stored(string key) => TestPhone.Run(() => Application.Current.Properties.TryGetValue(key, out var value) ? value : null);

        /// <summary>
        /// Clicks a named element as a user would; the element must implement IButtonController or
        /// the cast throws.
        /// </summary>
        static void Tap(Xamarin.Forms.Page page, string name) => TestPhone.Run(() => ((IButtonController)page.FindByName<VisualElement>(name)).SendClicked());

        /// <summary>
        /// Pushes a page through the app's own navigation service, so it is stacked as the app
        /// would stack it.
        /// </summary>
        static void Open<T>() where T : Pages.Page => TestPhone.Run(() => ServiceProvider.GetService<INavigationService>().PushAsync<T>());

        [Fact]
        public void OperatorSignsInToTheCompanyTheServerNames()
        {
            TestPhone.Start();
            var vm = (WelcomeViewModel)TestPhone.TopPage.BindingContext;
            TestPhone.Run(() => { vm.Email = "op@example.com"; vm.Password = "secret"; vm.LoginCommand.Execute(null); });
            Assert.IsType<MachineListPage>(TestPhone.TopPage);
            // A successful operator sign-in stores the company name acme from the server and the
            // flag True under OperatorManager.
            Assert.Equal("acme", Stored("IxterelSufix"));
            Assert.Equal("True", Stored("OperatorManager"));
        }

        // A dead server in the empty case shows that no request is made; the last two cases are the mended slips.
        [Theory]
        [InlineData("", "secret", "http://127.0.0.1:1", "Invalid Credentials")]
        [InlineData("nobody@example.com", "secret", null, "Invalid Credentials")]
        [InlineData("op@example.com", "wrong", null, "Invalid Credentials")]
        [InlineData("op@example.com", "secret", "http://127.0.0.1:1", "Connection error")]
        public void OperatorSignInIsRefused(string email, string password, string server, string message)
        {
            // Set before TestPhone.Start so the app uses this server. The finally block restores
            // the fixture URL even if start fails, so later tests do not reach the unanswering
            // address.
            Environment.SetEnvironmentVariable("SELSANO_APP_SERVER_URL", server ?? _backend.Url);
            try
            {
                TestPhone.Start();
                var vm = (WelcomeViewModel)TestPhone.TopPage.BindingContext;
                TestPhone.Run(() => { vm.Email = email; vm.Password = password; vm.LoginCommand.Execute(null); });
            }
            finally { Environment.SetEnvironmentVariable("SELSANO_APP_SERVER_URL", _backend.Url); }
            // Exactly one alert must appear, and Trim allows whitespace around its text.
            Assert.Equal(message, Assert.Single(TestPhone.Alerts).Message.Trim());
            Assert.IsType<WelcomePage>(TestPhone.TopPage);
            Assert.Null(Stored("IxterelSufix"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AScannedStoreCodeOpensTheStore(bool storeCodePage)
        {
            TestPhone.Start();
            if (storeCodePage) Open<StoreCodePage>();
            var page = TestPhone.TopPage;
            Tap(page, "ScannStoreCodeCommand");
            var scanner = Assert.IsType<ZXingScannerPage>(TestPhone.TopPage);
            // The scanner's result callback is held in a private field, so it is read by
            // reflection to deliver a QR result without a camera.
            var onScan = (Delegate)typeof(ZXingScannerPage).GetField("OnScanResult", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scanner);
            TestPhone.Run(() => onScan.DynamicInvoke(new ZXing.Result("1234", null, null, ZXing.BarcodeFormat.QR_CODE)));
            // The scanned text must land in the page's Code entry before the store code is sent.
            Assert.Equal("1234", page.FindByName<Entry>("Code").Text);
            // dynamic lets the same call reach StoreCodeCommand on whichever view model the
            // opening page has, for both rows.
            TestPhone.Run(() => { ((dynamic)page.BindingContext).StoreCodeCommand.Execute(null); });
            Assert.IsType<MainPage>(TestPhone.TopPage);
            // Accepting the code leaves MainPage as the only page on the stack, so back cannot
            // return to sign-in.
            Assert.Single(TestPhone.Run(() => Application.Current.MainPage.Navigation.NavigationStack.ToList()));
            Assert.Equal(new object[] { "1234", "acme", "a0000000-0000-0000-0000-000000000001" },
                new[] { "StoreCode", "IxterelSufix", "MachineId" }.Select(Stored));
        }

        [Fact]
        public void CancelBringsTheSignInFieldsBack()
        {
            TestPhone.Start();
            var page = TestPhone.TopPage;
            Tap(page, "Storecode");
            // Storecode swaps the email field for the code input, and Cancel must swap both back.
            Assert.True(page.FindByName<View>("InputStorecode").IsVisible && !page.FindByName<View>("Email").IsVisible);
            Tap(page, "Cancel");
            Assert.True(!page.FindByName<View>("InputStorecode").IsVisible && page.FindByName<View>("Email").IsVisible);
        }

        [Theory]
        [InlineData("999")]
        [InlineData("")]
        public void AStoreCodeIsRefused(string code)
        {
            TestPhone.Start();
            var vm = (WelcomeViewModel)TestPhone.TopPage.BindingContext;
            // An unknown code and an empty one both give the same alert and store nothing.
            TestPhone.Run(() => { vm.InputStoreCode = code; vm.StoreCodeCommand.Execute(null); });
            Assert.Equal("Invalid Store Code", Assert.Single(TestPhone.Alerts).Message);
            Assert.IsType<WelcomePage>(TestPhone.TopPage);
            Assert.Null(Stored("IxterelSufix"));
        }

        [Fact]
        public void AMarketUserSignsInAndIsSignedInAgainAfterARestart()
        {
            // The stored password does not sign in, so start lands on MarketLoginPage with the
            // login form shown and SesionStart removed.
            TestPhone.Start(new Dictionary<string, object> { ["IxterelSufix"] = "acme", ["SesionStart"] = "true", ["Email"] = "user@example.com", ["Password"] = "old" });
            var page = Assert.IsType<MarketLoginPage>(TestPhone.TopPage);
            Assert.Null(Stored("SesionStart"));
            Assert.True(page.FindByName<View>("_loginView").IsVisible);
            var vm = (MarketLoginViewModel)page.BindingContext;
            TestPhone.Run(() => { vm.Email = "user@example.com"; vm.Password = "secret"; vm.LoginCommand.Execute(null); });
            Assert.IsType<MainPage>(TestPhone.TopPage);
            // A successful sign-in stores the session flag and the credentials used, which lets
            // Restart sign in again without the form.
            Assert.Equal(new object[] { "true", "user@example.com", "secret" }, new[] { "SesionStart", "Email", "Password" }.Select(Stored));
            TestPhone.Restart();
            Assert.IsType<MainPage>(TestPhone.TopPage);
        }

        [Theory]
        [InlineData("user@example.com", "wrong")]
        [InlineData("nobody@example.com", "secret")]
        public void AMarketUserSignInIsRefused(string email, string password)
        {
            TestPhone.Start(new Dictionary<string, object> { ["IxterelSufix"] = "acme" });
            Open<MarketLoginPage>();
            var vm = (MarketLoginViewModel)TestPhone.TopPage.BindingContext;
            // A wrong password and an unknown email are both refused without storing SesionStart.
            TestPhone.Run(() => { vm.Email = email; vm.Password = password; vm.LoginCommand.Execute(null); });
            Assert.IsType<MarketLoginPage>(TestPhone.TopPage);
            Assert.Null(Stored("SesionStart"));
        }
    }
}
