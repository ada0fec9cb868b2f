/*
 * Exercises the customer screens: each test starts a fresh app on MainPage with a stored machine
 * id and, optionally, stored favorites, then works through the home, favorites, category, product,
 * reviews and search view models. Open runs a command on the main thread and returns the binding
 * context of whatever page is then on top, so a single call both navigates and hands back the next
 * screen's view model. Favorites are checked in the view models and also in
 * Application.Current.Properties, and Restart saves and reloads those properties to show they
 * persist. Confirmations follow TestPhone.Answer.
 */
using System.Collections.Generic;
using System.Linq;
using SelsaNo.Modals;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.ViewModels;
using Xamarin.Forms;
using Xunit;
using Tab = SelsaNo.Pages.Tab;

namespace SelsaNo.Tests
{
    /// <summary>The customer's MainPage, home, favorites, categories, product, reviews and search.</summary>
    public class CustomerTests : IClassFixture<Backend>
    {
        /// <summary>
        /// Each of these two machine ids has its own product list, as
        /// HomeListsTheProductsOfTheStoredMachine shows.
        /// </summary>
        const string North = "a0000000-0000-0000-0000-000000000001", Lobby = "a0000000-0000-0000-0000-000000000002";

        /// <summary>Starts as after store code 1234 (data.json): MainPage with its home tab.</summary>
        static MainPage StartMain(string machineId = North, string favorites = null)
        {
            var stored = new Dictionary<string, object> { ["IxterelSufix"] = "acme", ["MachineId"] = machineId };
            // Favorites are stored as one comma-separated string of product names under
            // Id_favorites.
            if (favorites != null) stored["Id_favorites"] = favorites;
            TestPhone.Start(stored);
            return (MainPage)Top;
        }

        /// <summary>The page on top, read once the app has settled (TestPhone.TopPage without another wait).</summary>
        static Xamarin.Forms.Page Top => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? ((NavigationPage)Application.Current.MainPage).CurrentPage;

        /// <summary>
        /// Each tab is found by name, and its binding context is that tab's own view model.
        /// </summary>
        static T TabModel<T>(MainPage main, string tab) => (T)main.FindByName<Tab>(tab).BindingContext;

        static HomeViewModel Home(MainPage main) => TabModel<HomeViewModel>(main, "_homeTab");

        /// <summary>
        /// Single throws if the name is missing from the home list or appears in it twice.
        /// </summary>
        static Product Product(HomeViewModel home, string name) => home.Products.Single(p => p.Name == name);

        /// <summary>
        /// Whatever page is on top after the command, modal or not, supplies the result; the cast
        /// fails if the command opened a different screen.
        /// </summary>
        static T Open<T>(System.Windows.Input.ICommand command, object parameter = null)
        {
            TestPhone.Run(() => command.Execute(parameter));
            return (T)Top.BindingContext;
        }

        static string[] Names(IEnumerable<Product> products) => products.Select(p => p.Name).ToArray();

        [Fact]
        public void MainPageShowsTheTappedTabAndTheOneGoToTabNames()
        {
            var main = StartMain();
            // Exactly one tab is visible at a time; Single throws otherwise.
            string Shown() => new[] { "_homeTab", "_ordersTab", "_favoritesTab", "_accountTab" }.Single(t => main.FindByName<Tab>(t).IsVisible);
            Assert.Equal("_homeTab", Shown());
            // Tab-bar button 3 is the account tab.
            TestPhone.Run(() => ((Button)main.FindByName<StackLayout>("_tabBar").Children[3]).SendClicked());
            Assert.Equal("_accountTab", Shown());
            // The GoToTab message carries a tab index, and 2 selects favorites.
            TestPhone.Run(() => MessagingCenter.Send<object, int>(this, "GoToTab", 2));
            Assert.Equal("_favoritesTab", Shown());
        }

        [Theory]
        [InlineData(North, "Apple,Chocolate Bar,Cola,Salted Chips,Sparkling Water")]
        [InlineData(Lobby, "Gummy Bears,Orange Juice,Pretzels")]
        public void HomeListsTheProductsOfTheStoredMachine(string machineId, string names)
        {
            var home = Home(StartMain(machineId));
            Assert.Equal(LoadStatus.Success, home.LoadStatus);
            Assert.Equal(names, string.Join(",", Names(home.Products)));
            // Products with an empty category are skipped; every other product's category has to
            // appear in Category.All.
            Assert.All(home.Products.Where(p => p.Category != ""), p => Assert.Contains(Category.All, c => c.Name == p.Category));
            Assert.DoesNotContain(Category.All, c => c.Name == "");
        }

        [Fact]
        public void HomeOpensSearchCategoriesACategoryAProductAndMarksTheCart()
        {
            var home = Home(StartMain());
            var cola = Product(home, "Cola");
            Assert.Equal((1.5f, "Drinks", 8, false), (cola.Price, cola.Category, cola.AvailableQuantity, cola.IsFavorite));
            home.AddToCartCommand.Execute(cola);
            Assert.True(cola.IsInCart);
            Assert.IsType<SearchViewModel>(Open<object>(home.OpenSearchCommand));
            // Search is pushed, so it is popped here before the next command opens its own page.
            TestPhone.Run(() => Application.Current.MainPage.Navigation.PopAsync());
            Assert.IsType<CategoriesViewModel>(Open<object>(home.ViewCategoriesCommand));
            // The product page works on the same Product object as the home list.
            Assert.Same(cola, Open<ProductViewModel>(home.ViewProductCommand, cola).Product);
            Assert.Equal("Drinks", Open<CategoryViewModel>(home.ViewCategoryCommand, Category.All.Single(c => c.Name == "Drinks")).Category.Name);
        }

        [Fact]
        public void FavoritesAreListedAndRemovedAfterConfirmationForGood()
        {
            var main = StartMain();
            var home = Home(main);
            var favorites = TabModel<FavoritesViewModel>(main, "_favoritesTab");
            TestPhone.Run(() => home.ToggleFavoriteCommand.Execute(Product(home, "Cola")));
            Assert.Equal(new[] { "Cola" }, Names(favorites.Favorites));
            // The swipe row counts close requests for its bound product: each remove asks it to
            // close whether the user confirms or not, giving 2 closes for 2 alerts.
            var closed = 0;
            var swipe = new SelsaNo.Controls.SwipeViewEx { BindingContext = Product(home, "Cola") };
            swipe.CloseRequested += (s, e) => closed++;
            TestPhone.Answer = false;
            TestPhone.Run(() => favorites.RemoveItemCommand.Execute(Product(home, "Cola")));
            Assert.Equal(new[] { "Cola" }, Names(favorites.Favorites));
            TestPhone.Answer = true;
            TestPhone.Run(() => favorites.RemoveItemCommand.Execute(Product(home, "Cola")));
            Assert.Empty(favorites.Favorites);
            Assert.Equal((2, 2), (TestPhone.Alerts.Count, closed));
            // This keeps the swipe view reachable until after the close count is read.
            System.GC.KeepAlive(swipe);
            // After a restart, favorites are read back from the saved properties, so an empty list
            // shows the removal was stored.
            TestPhone.Restart();
            Assert.Empty(TabModel<FavoritesViewModel>((MainPage)Top, "_favoritesTab").Favorites);
        }

        /// <summary>
        /// The columns are: the stored string, the favorites shown at start, the product toggled,
        /// the string saved, and the favorites after a restart. In " Apple , Cola,Tea" the names
        /// are trimmed and Tea matches no product; toggling Apple saves "Cola,Tea", which keeps the
        /// unknown name. Lowercase "cola" matches nothing, so toggling Cola saves "cola,Cola" and
        /// shows only Cola after the restart.
        /// </summary>
        [Theory]
        [InlineData("Cola", "Cola", "Salted Chips", "Cola,Salted Chips", "Cola,Salted Chips")]
        [InlineData(" Apple , Cola,Tea", "Apple,Cola", "Apple", "Cola,Tea", "Cola")]
        [InlineData("cola", "", "Cola", "cola,Cola", "Cola")]
        public void FavoritesKeyRoundTrip(string stored, string favorites, string toggled, string saved, string restarted)
        {
            var main = StartMain(favorites: stored);
            Assert.Equal(favorites, string.Join(",", Names(TabModel<FavoritesViewModel>(main, "_favoritesTab").Favorites)));
            var home = Home(main);
            TestPhone.Run(() => home.ToggleFavoriteCommand.Execute(Product(home, toggled)));
            Assert.Equal(saved, TestPhone.Run(() => Application.Current.Properties["Id_favorites"]));
            TestPhone.Restart();
            Assert.Equal(restarted, string.Join(",", Names(TabModel<FavoritesViewModel>((MainPage)Top, "_favoritesTab").Favorites)));
        }

        [Fact]
        public void ACategoryLoadsOnceAndFiltersWithItsProductFilter()
        {
            var home = Home(StartMain());
            // Drinks opens with its two products already loaded.
            var category = Open<CategoryViewModel>(home.ViewCategoryCommand, Category.All.Single(c => c.Name == "Drinks"));
            Assert.Equal(new[] { "Cola", "Sparkling Water" }, Names(category.Products));
            var loads = 0;
            // Notifications for Products are counted to show that the filter reloads the list
            // exactly once.
            category.PropertyChanged += (s, e) => loads += e.PropertyName == nameof(category.Products) ? 1 : 0;
            // Cola costs 1.5, so a maximum of 1.2 keeps only Sparkling Water.
            category.Filter.MaxPrice = 1.2f;
            TestPhone.Run(() => category.FilterCommand.Execute(null));
            Assert.Equal((1, LoadStatus.Success), (loads, category.LoadStatus));
            Assert.Equal(new[] { "Sparkling Water" }, Names(category.Products));
        }

        [Fact]
        public void AProductTogglesItsFavoriteChangesItsQuantityAndOpensItsReviews()
        {
            var home = Home(StartMain());
            var product = Open<ProductViewModel>(home.ViewProductCommand, Product(home, "Apple"));
            TestPhone.Run(() => product.ToggleFavoriteCommand.Execute(null));
            // The product page's favorite toggle writes the same Id_favorites key as the home
            // list.
            Assert.Equal("Apple", TestPhone.Run(() => Application.Current.Properties["Id_favorites"]));
            var quantities = TestPhone.Run(() =>
            {
                // Starting at 1, the first -1 stays at 1, two +1 reach 3, and three -1 go 2, 1 and
                // then stay at 1, so the quantity never drops below 1.
                product.Product.Quantity = 1;
                return new[] { -1, 1, 1, -1, -1, -1 }.Select(d => { product.ChangeQuantityCommand.Execute(d); return product.Product.Quantity; }).ToArray();
            });
            Assert.Equal(new[] { 1, 2, 3, 2, 1, 1 }, quantities);
            product.AddToCartCommand.Execute(null);
            Assert.True(product.Product.IsInCart);
            // The reviews page shares the product's own Reviews collection.
            Assert.Same(product.Product.Reviews, Open<ReviewsViewModel>(product.ShowReviewsCommand).Reviews);
        }

        /// <summary>
        /// The rows are a zero rating, a whitespace-only comment, and both given; only the last can
        /// submit.
        /// </summary>
        [Theory]
        [InlineData(0f, "Fresh", false)]
        [InlineData(4f, " \n", false)]
        [InlineData(4f, "Fresh", true)]
        public void AReviewIsAddedOnlyWithARatingAndAComment(float rating, string comment, bool submitted)
        {
            var home = Home(StartMain());
            var apple = Product(home, "Apple");
            var reviews = Open<ReviewsViewModel>(Open<ProductViewModel>(home.ViewProductCommand, apple).ShowReviewsCommand);
            var modal = Open<AddReviewViewModel>(reviews.AddReviewCommand);
            // The add-review screen is a modal shown above ReviewsPage.
            Assert.IsType<AddReviewModal>(Top);
            modal.Rating = rating;
            modal.Comment = comment;
            Assert.Equal(submitted, modal.SubmitCommand.CanExecute(null));
            // When submit cannot run, the modal is closed through GoBack instead and no review is
            // added.
            TestPhone.Run(() => (submitted ? modal.SubmitCommand : modal.GoBackCommand).Execute(null));
            Assert.IsType<ReviewsPage>(Top);
            Assert.Equal(submitted ? 1 : 0, apple.ReviewCount);
            Assert.Equal(submitted ? new[] { "Fresh" } : new string[0], reviews.Reviews.Select(r => r.Comment));
        }

        /// <summary>
        /// Queries are split on '|'. "co" keeps Chocolate Bar and Cola by substring. A repeated
        /// term is matched without regard to case, moved to the front, and keeps its first
        /// spelling, so "tea|cola|TEA" gives "tea,cola". " water " is trimmed, and results always
        /// come from the last query only.
        /// </summary>
        [Theory]
        [InlineData("co", "Chocolate Bar,Cola", "co")]
        [InlineData("tea|cola|TEA", "", "tea,cola")]
        [InlineData("Chips| water |chips", "Salted Chips", "Chips,water")]
        public void SearchListsMatchesAndKeepsOneHistoryEntryPerTermNewestFirst(string queries, string results, string history)
        {
            var search = Open<SearchViewModel>(Home(StartMain()).OpenSearchCommand);
            foreach (var query in queries.Split('|'))
                TestPhone.Run(() => { search.Query = query; search.SearchCommand.Execute(null); });
            Assert.Equal(results, string.Join(",", Names(search.Results)));
            Assert.Equal(history, string.Join(",", search.SearchHistory));
        }

        [Fact]
        public void SearchAgainFromHistoryAndClearItAfterConfirmation()
        {
            var search = Open<SearchViewModel>(Home(StartMain()).OpenSearchCommand);
            foreach (var query in new[] { "water", "chips" })
                TestPhone.Run(() => { search.Query = query; search.SearchCommand.Execute(null); });
            // Picking "water" from the history searches it again and moves it to the front,
            // turning chips,water into water,chips.
            TestPhone.Run(() => search.SetQueryCommand.Execute("water"));
            Assert.Equal(("water", "Sparkling Water", "water,chips"), (search.Query, string.Join(",", Names(search.Results)), string.Join(",", search.SearchHistory)));
            // A declined confirmation keeps both history entries.
            TestPhone.Answer = false;
            TestPhone.Run(() => search.ClearHistoryCommand.Execute(null));
            Assert.Equal(2, search.SearchHistory.Count);
            TestPhone.Answer = true;
            TestPhone.Run(() => search.ClearHistoryCommand.Execute(null));
            Assert.Empty(search.SearchHistory);
        }
    }
}
