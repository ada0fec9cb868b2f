/*
 * Covers the operator screens. SignIn puts in a fresh GlobalResources, starts an app stored as a
 * signed-in operator, waits up to ten seconds for the hub to connect, and returns the machine
 * list's view model. Open runs that list's command and hands back the stock screen's view model,
 * and Tap fires gesture recognizers on the main thread. Each popup page that appears adds the last
 * URI segments of its images to _popups, so tests recognize the success or error popup by its
 * image file name and also check alerts and the stock reloaded from the backend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SelsaNo.DataModels;
using SelsaNo.Pages;
using SelsaNo.ViewModels;
using SelsaNo.Views.Pages;
using Syncfusion.XForms.EffectsView;
using Xamarin.Forms;
using Xunit;

namespace SelsaNo.Tests
{
    /// <summary>The operator's machines, their stock, stock updates over the hub, adding products.</summary>
    public class OperatorTests : IClassFixture<Backend>
    {
        /// <summary>
        /// These image file names tell the success popup apart from the error popup.
        /// </summary>
        const string Success = "190411.png", Error = "391247.png";
        /// <summary>
        /// xUnit builds a new class instance for each test, so this list starts empty in every
        /// test.
        /// </summary>
        readonly List<string> _popups = new List<string>();

        /// <summary>A signed-in operator's start; the hub's URL is read once per GlobalResources, so each test gets its own.</summary>
        MachineListViewModel SignIn()
        {
            // This is set before the app starts, so the hub connection read below belongs to this
            // start.
            GlobalResources.App = new GlobalResources();
            TestPhone.Start(new Dictionary<string, object> { ["IxterelSufix"] = "acme", ["OperatorManager"] = "True" });
            TestPhone.Run(() =>
            {
                while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync();
                // The handler is added to the new Application.Current, so it records only this
                // start's popups.
                Application.Current.PageAppearing += (s, page) =>
                {
                    if (page is PopupPage) _popups.AddRange(Elements(page).OfType<Image>().Select(i => i.Source).OfType<UriImageSource>().Select(i => i.Uri.Segments.Last()));
                };
            });
            // The wait gives up after 10000 ms without throwing; a hub that never connects only
            // fails the later assertions.
            SpinWait.SpinUntil(() => GlobalResources.App.hubConnection?.State == HubConnectionState.Connected, 10000);
            return (MachineListViewModel)TestPhone.TopPage.BindingContext;
        }

        /// <summary>
        /// Single throws if the machine name is missing or appears twice.
        /// </summary>
        static MachineProductListViewModel Open(MachineListViewModel list, string machine)
        {
            TestPhone.Run(() => list.MachineProductListCommand.Execute(list.Machines.Single(m => m.Name == machine)));
            return (MachineProductListViewModel)TestPhone.TopPage.BindingContext;
        }

        static IEnumerable<Element> Elements(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Elements));

        static void Tap(View view, int times = 1)
        {
            TestPhone.Run(() =>
            {
                // Only the first tap recognizer fires, once per time, all inside a single
                // main-thread run, so the app settles only after the last tap.
                for (var i = 0; i < times; i++) view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
            });
        }

        static string Names(IEnumerable<Models.Product> products) => string.Join(",", products.Select(p => p.Name));

        [Fact]
        public void MachineListLoadsSearchesOpensAMachineAndLogsOut()
        {
            var list = SignIn();
            Assert.Equal(HubConnectionState.Connected, GlobalResources.App.hubConnection.State);
            Assert.Equal(new[] { "Breakroom North", "Lobby" }, list.Machines.Select(m => m.Name));
            // Machine search ignores case, so "LOB" keeps Lobby; an empty text shows both machines
            // again.
            TestPhone.Run(() => list.SearchText = "LOB");
            Assert.Equal(new[] { "Lobby" }, list.Machines.Select(m => m.Name));
            TestPhone.Run(() => list.SearchText = "");
            Assert.Equal(2, list.Machines.Count);

            // Stock is listed in name order, so Lobby's first two items are the first two names.
            Assert.Equal("Gummy Bears,Orange Juice", Names(Open(list, "Lobby").Items.Take(2)));
            Assert.IsType<MachineProductListPage>(TestPhone.TopPage);

            // Logging out resets the stack to the welcome page and removes both operator keys.
            TestPhone.Run(() => list.LogOutCommand.Execute(null));
            Assert.IsType<WelcomePage>(TestPhone.TopPage);
            Assert.Single(TestPhone.Run(() => Application.Current.MainPage.Navigation.NavigationStack));
            Assert.False(TestPhone.Run(() => Application.Current.Properties.ContainsKey("OperatorManager") || Application.Current.Properties.ContainsKey("IxterelSufix")));
        }

        [Fact]
        public void MachineStockListsTheProductsByNameAndTheCategoriesOnce()
        {
            var stock = Open(SignIn(), "Breakroom North");
            Assert.Equal("Apple,Chocolate Bar,Cola,Salted Chips,Sparkling Water", Names(stock.Items));
            // "No Category" comes first and lists every product; each real category appears once
            // after it, so picker index 2 selects Drinks.
            Assert.Equal(new[] { "No Category", "Candy", "Drinks", "Snacks" }, stock.CategoryList);
            var picker = TestPhone.TopPage.FindByName<Picker>("ItemSelect");
            Assert.Equal(0, picker.SelectedIndex);
            Assert.Equal("No Category", stock.SelectedCategory);
            TestPhone.Run(() => picker.SelectedIndex = 2);
            Assert.Equal("Cola,Sparkling Water", Names(stock.Items));
        }

        /// <summary>
        /// Search ignores case; "446" keeps Sparkling Water, whose name has no digits, so the
        /// search also matches other product fields. "0439 5449" with a space keeps nothing, Snacks
        /// keeps Salted Chips, and the maximum-quantity filter drops Apple from the products
        /// matching "a".
        /// </summary>
        [Theory]
        [InlineData("SPARK", null, false, "Sparkling Water")]
        [InlineData("446", null, false, "Sparkling Water")]
        [InlineData("0439 5449", null, false, "")]
        [InlineData(null, "Snacks", false, "Salted Chips")]
        [InlineData("a", "No Category", true, "Chocolate Bar,Cola,Salted Chips,Sparkling Water")]
        public void StockFiltersKeepTheMatchingProducts(string search, string category, bool maxQuantity, string kept)
        {
            var stock = Open(SignIn(), "Breakroom North");
            TestPhone.Run(() =>
            {
                stock.SearchText = search;
                stock.SelectedCategory = category;
                stock.IsMaxQtyFilterEnabled = maxQuantity;
            });
            Assert.Equal(kept, Names(stock.Items));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SaveSendsTheQuantityOverTheHub(bool connected)
        {
            var list = SignIn();
            var stock = Open(list, "Breakroom North");
            var page = TestPhone.TopPage;
            var cola = stock.Items.Single(p => p.Name == "Cola");
            var chips = stock.Items.Single(p => p.Name == "Salted Chips");
            var quantity = cola.Quantity;
            // Cola's row has two effects views bound to it; two taps on index 1 and one on index 0
            // give a net change of +1, which the reloaded stock confirms.
            var buttons = Elements(page).OfType<SfEffectsView>().Where(v => v.TouchUpCommandParameter == cola).ToList();
            Tap(buttons[1], 2);
            Tap(buttons[0]);
            // Tapping the chips' first control one time more than its quantity leaves it at 0, so
            // the count does not go below 0.
            Tap(Elements(page).OfType<SfEffectsView>().First(v => v.TouchUpCommandParameter == chips), chips.Quantity + 1);
            Assert.Equal(0, chips.Quantity);
            var save = Elements(page).OfType<Button>().Single(b => b.CommandParameter == cola);
            Assert.True(save.IsVisible);
            // With the hub stopped, saving raises the connection alert instead of a popup, and the
            // stored quantity stays as it was loaded.
            if (!connected) TestPhone.Run(() => GlobalResources.App.hubConnection.StopAsync());
            TestPhone.Run(() => save.SendClicked());

            Assert.Equal(connected ? new[] { Success } : new string[0], _popups);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Equal(connected ? null : "The connection is not active", TestPhone.Alerts.SingleOrDefault()?.Message);
            // Reopening the machine reloads its stock, so the saved value is read back from the
            // backend.
            Assert.Equal(connected ? quantity + 1 : quantity, Open(list, "Breakroom North").Items.Single(p => p.Name == "Cola").Quantity);
        }

        // A minimum-only edit is saved too, not refused as an unchanged quantity.
        [Theory]
        [InlineData("SumQuantity SumMin SumMin RestMax")]
        [InlineData("SumMin")]
        public void EditMultipleSendsQuantityMinimumAndMaximum(string taps)
        {
            var list = SignIn();
            var bar = Open(list, "Breakroom North").Items.Single(p => p.Name == "Chocolate Bar");
            // Tapping a product's row opens EditMultiple as the only popup.
            Tap(Elements(TestPhone.TopPage).OfType<SwipeView>().Single(row => row.BindingContext == bar));
            var popup = Assert.IsType<EditMultiple>(PopupNavigation.Instance.PopupStack.Single());
            foreach (var name in taps.Split(' '))
                Tap(popup.FindByName<View>(name));
            TestPhone.Run(() => popup.FindByName<Button>("SaveItem").SendClicked());

            Assert.Contains(Success, _popups);
            int Taps(string name) => taps.Split(' ').Count(t => t == name);
            var saved = Open(list, "Breakroom North").Items.Single(p => p.Name == "Chocolate Bar");
            Assert.Equal((bar.Quantity + Taps("SumQuantity"), bar.Minimum + Taps("SumMin"), bar.Maximum - Taps("RestMax")), (saved.Quantity, saved.Minimum, saved.Maximum));
        }

        /// <summary>
        /// A pending id equal to the one sent shows the success popup, no pending id shows the
        /// error popup, and a different id shows none; in every row the pending id ends up cleared
        /// to "".
        /// </summary>
        [Theory]
        [InlineData("b0000000-0000-0000-0000-000000000006", "b0000000-0000-0000-0000-000000000006", Success)]
        [InlineData(null, "b0000000-0000-0000-0000-000000000006", Error)]
        [InlineData("b0000000-0000-0000-0000-000000000006", "b0000000-0000-0000-0000-000000000099", null)]
        public void HubNotificationShowsThePopupOfItsRule(string pending, string sent, string popup)
        {
            SignIn();
            TestPhone.Run(async () =>
            {
                if (pending != null)
                {
                    GlobalResources.App.LastServerHubObjectId = pending;
                    GlobalResources.App.LastServerHubUpdateType = "MarketProductQuantityUpdate";
                }
                var update = new MarketProduct { Id = Guid.Parse(sent), Quantity = 2, MinimumQuantity = 1, MaximumQuantity = 6 };
                // The update is sent through the app's own hub connection, and the popup comes
                // from the notification that comes back.
                await GlobalResources.App.hubConnection.InvokeAsync("SendMarketProductObjectUpdate", JsonConvert.SerializeObject(update));
            });
            Assert.Equal(popup, _popups.SingleOrDefault());
            Assert.Equal("", GlobalResources.App.LastServerHubObjectId);
        }

        /// <summary>
        /// A new barcode is added; an existing barcode, an unparsable price, a wrong path and an
        /// unreachable host each show their own alert. A null server keeps the backend URL, one
        /// starting with "/" is appended to it as a path, and any other replaces it.
        /// </summary>
        [Theory]
        [InlineData("2.5", "7001", "Product Added Succesfuly!!")]
        [InlineData("2.5", "0077975022047", "Barcode already exists")]
        [InlineData("abc", "7002", "Invalid product data")]
        [InlineData("2.5", "7003", "Uknown error, please try later", "/nowhere")]
        [InlineData("2.5", "7004", "Connection refused (127.0.0.1:1)", "http://127.0.0.1:1")]
        public void AddProductAddsItToTheShownMachine(string price, string barcode, string alert, string server = null)
        {
            var list = SignIn();
            Open(list, "Lobby");
            var add = TestPhone.TopPage.ToolbarItems.Single(t => t.Text == "Add Product");
            var backend = Environment.GetEnvironmentVariable("SELSANO_SHOP_BACKEND_URL");
            // The URL is swapped only while the add page opens and is restored in finally, yet the
            // alerts follow the swapped URL, so the page keeps the URL it saw when it opened.
            Environment.SetEnvironmentVariable("SELSANO_SHOP_BACKEND_URL", server?.StartsWith("/") == true ? backend + server : server ?? backend);
            try { TestPhone.Run(() => ((IMenuItemController)add).Activate()); }
            finally { Environment.SetEnvironmentVariable("SELSANO_SHOP_BACKEND_URL", backend); }
            var page = Assert.IsType<AddProduct>(TestPhone.TopPage);
            var fields = new[] { ("Name", "Tea " + barcode), ("Price", price), ("Barcode", barcode), ("MinimumQuantity", "1"), ("MaximumQuantity", "5") };
            TestPhone.Run(() =>
            {
                // The fields are filled and save is clicked in one main-thread step, so any alert
                // is raised before Run returns.
                foreach (var (name, text) in fields) page.FindByName<Entry>(name).Text = text;
                page.FindByName<Button>("SaveItem").SendClicked();
            });

            Assert.Equal(alert, TestPhone.Alerts.SingleOrDefault()?.Message);
            // Only a successful add leaves the add page, returning to the machine list.
            Assert.Equal(alert == "Product Added Succesfuly!!" ? typeof(MachineListPage) : typeof(AddProduct), TestPhone.TopPage.GetType());
            Assert.Equal(alert == "Product Added Succesfuly!!", Open(list, "Lobby").Items.Any(p => p.Name == "Tea " + barcode));
        }
    }
}
