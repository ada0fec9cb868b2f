/*
 * Checks which page the app opens from properties stored before start, and that properties written
 * while it runs survive a restart.
 */
using System.Collections.Generic;
using SelsaNo.Pages;
using Xamarin.Forms;
using Xunit;

namespace SelsaNo.Tests
{
    /// <summary>The app opens its first screen from what it stored (NavigationService.Initialize).</summary>
    public class StartTests : IClassFixture<Backend>
    {
        /// <summary>
        /// Every row with a non-null key also stores IxterelSufix, and the empty key stores only
        /// that, which opens MainPage. SesionStart comes with a wrong password, so start stays on
        /// MarketLoginPage.
        /// </summary>
        [Theory]
        [InlineData(null, typeof(WelcomePage))]
        [InlineData("OperatorManager", typeof(MachineListPage))]
        [InlineData("SesionStart", typeof(MarketLoginPage))]
        [InlineData("", typeof(MainPage))]
        public void OpensTheFirstScreenFromWhatItStored(string key, System.Type page)
        {
            var stored = new Dictionary<string, object>();
            if (key != null) stored["IxterelSufix"] = "acme";
            if (!string.IsNullOrEmpty(key)) stored[key] = "True";
            if (key == "SesionStart") { stored["Email"] = "user@example.com"; stored["Password"] = "wrong"; }
            TestPhone.Start(stored);
            Assert.IsType(page, TestPhone.TopPage);
        }

        [Fact]
        public void ARestartKeepsWhatTheAppSaved()
        {
            TestPhone.Start();
            TestPhone.Run(() =>
            {
                // These are written on the phone while it runs, so Restart must read them back and
                // open the operator's MachineListPage.
                Application.Current.Properties["IxterelSufix"] = "acme";
                Application.Current.Properties["OperatorManager"] = "True";
            });
            TestPhone.Restart();
            Assert.IsType<MachineListPage>(TestPhone.TopPage);
        }
    }
}
