/*
 * Drives the account side of the app end to end: each test starts a fresh app through TestPhone
 * with stored properties, acts through view-model commands, gestures and back buttons on the main
 * thread, then checks the top page, view-model state and what is rendered. StartMain stores a
 * store suffix and a machine id so the app opens on MainPage; the helpers find tabs, read the top
 * page's binding context, push pages through the navigation service and walk the logical tree for
 * the controls shown. Alerts are answered with TestPhone.Answer, so a test sets it before the
 * action that raises them. The class fixture, shared by every test in the class, starts the
 * backend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Modals;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services;
using SelsaNo.Services.Address;
using SelsaNo.Services.Navigation;
using SelsaNo.Services.Orders;
using SelsaNo.Services.Transactions;
using SelsaNo.ViewModels;
using Syncfusion.XForms.EffectsView;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace SelsaNo.Tests
{
    /// <summary>The account menu and sign out, cards, addresses, transactions and the other screens.</summary>
    public class AccountTests : IClassFixture<Backend>
    {
        /// <summary>
        /// Caller-given properties are kept, and these two keys override any of the same name; the
        /// IsType check fails the test at once if the app did not open on MainPage.
        /// </summary>
        static MainPage StartMain(Dictionary<string, object> stored = null)
        {
            stored ??= new Dictionary<string, object>();
            stored["IxterelSufix"] = "acme";
            stored["MachineId"] = "a0000000-0000-0000-0000-000000000001";
            TestPhone.Start(stored);
            return Assert.IsType<MainPage>(TestPhone.TopPage);
        }

        /// <summary>
        /// FindByName walks the page tree, so it runs on the main loop through TestPhone.Run; the
        /// view it returns is then read from the test thread.
        /// </summary>
        static View TabOf(MainPage main, string name) => TestPhone.Run(() => main.FindByName<View>(name));

        /// <summary>
        /// The account tab's view model owns the menu, and the item text is the command parameter,
        /// e.g. "Cards" opens MyCardsPage.
        /// </summary>
        static void Menu(MainPage main, string item)
        {
            var account = (AccountViewModel)TabOf(main, "_accountTab").BindingContext;
            TestPhone.Run(() => account.OpenMenuItemCommand.Execute(item));
        }

        /// <summary>
        /// The cast throws if a different screen is on top, so a wrong navigation fails the test at
        /// this point.
        /// </summary>
        static T Top<T>() => (T)TestPhone.TopPage.BindingContext;

        /// <summary>
        /// The push goes through the app's navigation service rather than Navigation directly, so
        /// the page is built the way app code pushes it; data is handed over as
        /// NavigationOptions.Data.
        /// </summary>
        static void Push<T>(object data = null) where T : Pages.Page =>
            TestPhone.Run(() => ServiceProvider.GetService<INavigationService>().PushAsync<T>(new NavigationOptions { Data = data }));

        /// <summary>
        /// This is a depth-first walk: the element itself comes first, then each logical child's
        /// subtree in order, so First() and index 0 pick the earliest control in tree order.
        /// </summary>
        static IEnumerable<Element> All(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All));

        /// <summary>
        /// The top page is read first, so only its controls are listed and the pages beneath it are
        /// left out.
        /// </summary>
        static List<T> Shown<T>() where T : Element
        {
            var top = TestPhone.TopPage;
            return TestPhone.Run(() => All(top).OfType<T>().ToList());
        }

        /// <summary>The back button of the page's title bar.</summary>
        static void TitleBarBack()
        {
            // The first effects view in the tree is taken as the title bar's back button, so this
            // depends on the title bar coming before any other effects view on the page.
            var back = Shown<SfEffectsView>().First();
            TestPhone.Run(() => back.TouchUpCommand.Execute(null));
        }

        /// <summary>The hardware back button.</summary>
        static void Back()
        {
            // SendBackButtonPressed goes through the page's own back handling, which can differ
            // from the title bar's; OrderSuccessPage, for example, goes back to the root.
            var page = TestPhone.TopPage;
            TestPhone.Run(() => page.SendBackButtonPressed());
        }

        /// <summary>
        /// Every tap recognizer on the view fires with the view as sender, as one real tap would.
        /// </summary>
        static void Tap(View header) => TestPhone.Run(() => header.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(t => t.SendTapped(header)));

        /// <summary>
        /// Favorites is not a page of its own: it switches MainPage to its favorites tab, so
        /// MainPage stays on top and only that row sees _favoritesTab visible.
        /// </summary>
        [Theory]
        [InlineData("About", typeof(AboutPage))]
        [InlineData("Cards", typeof(MyCardsPage))]
        [InlineData("Transactions", typeof(TransactionsPage))]
        [InlineData("Favorites", typeof(MainPage))]
        public void AccountMenuOpensItsScreens(string item, Type page)
        {
            var main = StartMain();
            Menu(main, item);
            Assert.IsType(page, TestPhone.TopPage);
            Assert.Equal(item == "Favorites", TabOf(main, "_favoritesTab").IsVisible);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SignOutAsksThenForgetsTheSession(bool yes)
        {
            // A signed-in session is stored up front; signing out raises one confirmation alert,
            // and the answer to it decides the rest.
            var main = StartMain(new Dictionary<string, object> { ["SesionStart"] = "True", ["Email"] = "user@example.com", ["Password"] = "secret" });
            TestPhone.Answer = yes;
            Menu(main, "Sign out");
            Assert.Single(TestPhone.Alerts);
            // Yes leaves the login page alone on the stack; no leaves MainPage on top.
            Assert.IsType(yes ? typeof(MarketLoginPage) : typeof(MainPage), TestPhone.TopPage);
            if (yes) Assert.Single(TestPhone.Run(() => Application.Current.MainPage.Navigation.NavigationStack));
            // Each of the three session keys is removed on yes and kept on no.
            Assert.All(new[] { "SesionStart", "Email", "Password" }, key => Assert.Equal(!yes, Application.Current.Properties.ContainsKey(key)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AddCardListsTheCardMaskedOrNothingWhenClosed(bool add)
        {
            // A fresh app has no cards, so the list starts in the Empty layout state.
            Menu(StartMain(), "Cards");
            var cards = Top<CardsViewModel>();
            Assert.Equal(LayoutState.Empty, cards.LoadState);
            TestPhone.Run(() => cards.AddCardCommand.Execute(null));
            var modal = Top<AddCardViewModel>();
            if (add)
            {
                // Only the number is set, and the list shows it masked down to its last four
                // digits: "4111 1111 1111 1234" becomes "**** **** **** 1234".
                modal.Card.Number = "4111 1111 1111 1234";
                TestPhone.Run(() => modal.AddCommand.Execute(null));
            }
            else TitleBarBack();
            Assert.IsType<MyCardsPage>(TestPhone.TopPage);
            Assert.Equal(add ? new[] { modal.Card } : new CreditCard[0], cards.CreditCards);
            Assert.Equal(add ? LayoutState.Success : LayoutState.Empty, cards.LoadState);
            Assert.Equal(add, Shown<Label>().Any(l => l.Text == "**** **** **** 1234"));
        }

        [Fact]
        public void MakeDefaultMarksOneCardAndACardExpandsAndCollapses()
        {
            Menu(StartMain(), "Cards");
            var cards = Top<CardsViewModel>();
            // Two cards are added with their default fields; only their order matters here.
            for (var i = 0; i < 2; i++)
            {
                TestPhone.Run(() => cards.AddCardCommand.Execute(null));
                var modal = Top<AddCardViewModel>();
                TestPhone.Run(() => modal.AddCommand.Execute(null));
            }
            // Making the second card default clears the first, so exactly one card ends up marked.
            TestPhone.Run(() => cards.SetDefaultCardCommand.Execute(cards.CreditCards[0]));
            TestPhone.Run(() => cards.SetDefaultCardCommand.Execute(cards.CreditCards[1]));
            Assert.Equal(new[] { false, true }, cards.CreditCards.Select(c => c.IsDefault));
            // The first expander is the first card's row, and each tap on its header flips that
            // card's IsExpanded.
            var header = Shown<Expander>()[0].Header;
            Tap(header);
            Assert.True(cards.CreditCards[0].IsExpanded);
            Tap(header);
            Assert.False(cards.CreditCards[0].IsExpanded);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AddAddressStoresAndListsItOrNothingWhenClosed(bool save)
        {
            StartMain();
            // The address page is reached by a push, not through the account menu.
            Push<MyAddressPage>();
            var addresses = Top<MyAddressViewModel>();
            Assert.Equal(LayoutState.Empty, addresses.LoadState);
            // The first toolbar item opens the add-address modal.
            var add = TestPhone.TopPage.ToolbarItems[0];
            TestPhone.Run(() => add.Command.Execute(null));
            var modal = Top<AddAddressViewModel>();
            if (save)
            {
                modal.Address.Name = "Home";
                TestPhone.Run(() => modal.SaveCommand.Execute(null));
            }
            else Back();
            Assert.IsType<MyAddressPage>(TestPhone.TopPage);
            // The view model's list is compared with what the address service returns, so the page
            // matches the stored addresses in both branches.
            var stored = TestPhone.Run(() => ServiceProvider.GetService<IAddressService>().GetAddressesAsync());
            Assert.Equal(stored, addresses.Addresses);
            Assert.Equal(save ? new[] { "Home" } : new string[0], stored.Select(a => a.Name));
            Assert.Equal(save ? LayoutState.Success : LayoutState.Empty, addresses.LoadState);
        }

        [Fact]
        public void MakeDefaultMarksOneAddressAndTappingOneCollapsesTheOthers()
        {
            StartMain();
            // Two addresses are stored before the page is pushed, so its list starts with both.
            TestPhone.Run(async () =>
            {
                foreach (var name in new[] { "Home", "Work" })
                    await ServiceProvider.GetService<IAddressService>().AddAddressAsync(new AddAddressInput { Name = name });
            });
            Push<MyAddressPage>();
            var addresses = Top<MyAddressViewModel>().Addresses;
            var command = Top<MyAddressViewModel>().SetDefaultAddressCommand;
            TestPhone.Run(() => command.Execute(addresses[0]));
            TestPhone.Run(() => command.Execute(addresses[1]));
            Assert.Equal(new[] { false, true }, addresses.Select(a => a.IsDefault));
            var expanders = Shown<Expander>();
            // Tapping Home and then Work leaves only Work expanded; tapping Work again collapses
            // it as well.
            Tap(expanders[0].Header);
            Tap(expanders[1].Header);
            Assert.Equal(new[] { false, true }, addresses.Select(a => a.IsExpanded));
            Tap(expanders[1].Header);
            Assert.Equal(new[] { false, false }, addresses.Select(a => a.IsExpanded));
        }

        [Fact]
        public void TransactionsLoadThenListNewestFirst()
        {
            StartMain();
            // One transaction is made here, yet two are expected below, so the service already
            // holds one more; the new one must come first.
            var made = TestPhone.Run(() => ServiceProvider.GetService<ITransactionService>().CreateTransactionAsync(new CreateTransactionInput(3.5f, PaymentMethod.Paypal)));
            // LoadState is read 300 ms after the push, inside the same main-thread work and before
            // Run waits for the app to settle, which catches the Loading state; by the time Run
            // returns, loading has finished.
            var loading = TestPhone.Run(async () =>
            {
                await ServiceProvider.GetService<INavigationService>().PushAsync<TransactionsPage>();
                await Task.Delay(300);
                return ((TransactionsViewModel)Application.Current.MainPage.Navigation.NavigationStack.Last().BindingContext).LoadState;
            });
            Assert.Equal(LayoutState.Loading, loading);
            var transactions = Top<TransactionsViewModel>();
            Assert.Equal(LayoutState.Success, transactions.LoadState);
            Assert.Equal(2, transactions.Transactions.Length);
            Assert.Same(made, transactions.Transactions[0]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OrdersTabListsTheTrackedOrderOrTheEmptyView(bool ordered)
        {
            var main = StartMain();
            if (ordered)
            {
                // Creating an order and tracking it from the success page brings MainPage back on
                // top with that order listed.
                var order = TestPhone.Run(() => ServiceProvider.GetService<IOrderService>().CreateOrderAsync(new CreateOrderInput(PaymentMethod.Paypal, null)));
                Push<OrderSuccessPage>(order);
                var success = Top<OrderSuccessViewModel>();
                TestPhone.Run(() => success.TrackOrderCommand.Execute(null));
                main = Assert.IsType<MainPage>(TestPhone.TopPage);
            }
            else TestPhone.Run(() => ((Button)main.FindByName<StackLayout>("_tabBar").Children[1]).SendClicked());
            var tab = TabOf(main, "_ordersTab");
            Assert.True(tab.IsVisible);
            var orders = (MyOrdersViewModel)tab.BindingContext;
            Assert.Equal(ordered ? LayoutState.Success : LayoutState.Empty, orders.LoadState);
            Assert.Equal(ordered ? 1 : 0, orders.Orders.Length);
        }

        [Fact]
        public void OrderSuccessBackGoesToTheRootPage()
        {
            // Back on the success page returns to the root, skipping the About page pushed beneath
            // it.
            var main = StartMain();
            Push<AboutPage>();
            Push<OrderSuccessPage>(new Order());
            Back();
            Assert.Same(main, TestPhone.TopPage);
        }

        [Theory]
        [InlineData("SignupCommand", typeof(VerifyNumberPage))]
        [InlineData("ForgotPasswordCommand", typeof(ForgotPasswordPage))]
        [InlineData(null, typeof(NotificationsPage))]
        public void ScreensOpenWithTheirViewModelAndTheTitleBarGoesBack(string command, Type page)
        {
            // With no stored properties the app opens on the welcome page.
            TestPhone.Start();
            var welcome = Top<WelcomeViewModel>();
            if (command != null)
                TestPhone.Run(() => ((ICommand)typeof(WelcomeViewModel).GetProperty(command).GetValue(welcome)).Execute(null));
            else Push<NotificationsPage>();
            Assert.IsType(page, TestPhone.TopPage);
            // Each page is paired with the view model of the matching name, e.g. VerifyNumberPage
            // with VerifyNumberViewModel.
            Assert.Equal(page.Name.Replace("Page", "ViewModel"), Top<ViewModel>().GetType().Name);
            TitleBarBack();
            Assert.IsType<WelcomePage>(TestPhone.TopPage);
        }

        [Fact]
        public void OnboardingNextAndSwipeMoveTheSlidesThenWelcome()
        {
            StartMain();
            Push<OnboardingPage>();
            var onboarding = Top<OnboardingViewModel>();
            // Next moves from slide 0 to slide 1 and keeps "Next" as the title.
            TestPhone.Run(() => onboarding.NextCommand.Execute(null));
            Assert.Equal((1, "Next"), (onboarding.CurrentSlideIndex, onboarding.Title));
            var carousel = Shown<CarouselView>()[0];
            // Setting the carousel position, as a swipe does, updates the view model's index, and
            // slide 3 carries "Get Started" on both the title and the button.
            TestPhone.Run(() => carousel.Position = 3);
            Assert.Equal((3, "Get Started"), (onboarding.CurrentSlideIndex, onboarding.Title));
            Assert.Equal("Get Started", Shown<Button>()[0].Text);
            // Next on the last slide leaves the slides and resets the stack to the welcome page
            // alone.
            TestPhone.Run(() => onboarding.NextCommand.Execute(null));
            Assert.IsType<WelcomePage>(TestPhone.TopPage);
            Assert.Equal(1, TestPhone.Run(() => Application.Current.MainPage.Navigation.NavigationStack.Count));
        }
    }
}
