/*
 * Runs the app's services on a started test phone: machine products for one machine id, with their
 * filters and search history, then the navigation stack, the payment inputs and the transaction
 * service. The product tests go through Products, so the phone is started with stored properties
 * before the product service is resolved from ServiceProvider. Asynchronous calls run through
 * TestPhone.Run. The transaction test instead builds its TransactionService directly and blocks on
 * Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services;
using SelsaNo.Services.MachineProducts;
using SelsaNo.Services.Navigation;
using SelsaNo.Services.Orders;
using SelsaNo.Services.Transactions;
using Xamarin.Forms;
using Xunit;

namespace SelsaNo.Tests
{
    /// <summary>What the app's own services compute.</summary>
    public class ServicesTests : IClassFixture<Backend>
    {
        /// <summary>
        /// Machine id passed to every product request here; the sign-in tests expect the same value
        /// stored as MachineId after a store code is accepted.
        /// </summary>
        static readonly Guid North = new Guid("a0000000-0000-0000-0000-000000000001");

        /// <summary>
        /// Restarts the phone with IxterelSufix and, when given, the favorites string, then returns
        /// the products for North; the filter is passed on as is, null included.
        /// </summary>
        static Product[] Products(MachineProductsFilter filter = null, string favorites = null)
        {
            var stored = new Dictionary<string, object> { ["IxterelSufix"] = "acme" };
            // Favorites are one comma-separated string; with a space after the comma, as in "Tea,
            // Cola", Cola is still marked as a favorite.
            if (favorites != null) stored["Id_favorites"] = favorites;
            TestPhone.Start(stored);
            return TestPhone.Run(() => ServiceProvider.GetService<IMachineProductsService>().GetMachineProductAsync(North, filter));
        }

        [Fact]
        public void MachineProductsAreMappedFromTheServerList()
        {
            var products = Products(favorites: "Tea, Cola");
            var cola = products.Single(p => p.Name == "Cola");
            // One tuple compares eight mapped fields at once, so a failure prints all of them side
            // by side.
            Assert.Equal((1.5f, 8, 8, 2, 12, "Drinks", "broccoli.png", 2.5f), (cola.Price, cola.Quantity, cola.AvailableQuantity,
                cola.Minimum, cola.Maximum, cola.Category, cola.ImageSource, cola.Rating));
            Assert.True(cola.IsFavorite);
            Assert.False(products.Single(p => p.Name == "Apple").IsFavorite);
        }

        /// <summary>
        /// Each row sets one condition. " COLA " is trimmed and matched as a substring regardless
        /// of case, so Chocolate Bar passes. Category also ignores case. A MaxPrice of 1.5 still
        /// keeps Cola, whose price is 1.5. Rating acts as a minimum, so 3 drops every product,
        /// including Cola at 2.5, which gives the empty string.
        /// </summary>
        [Theory]
        [InlineData(" COLA ", null, null, null, 0f, "Chocolate Bar,Cola")]
        [InlineData(null, "drinks", null, null, 0f, "Cola,Sparkling Water")]
        [InlineData(null, null, 1.25f, 1.5f, 0f, "Cola,Salted Chips")]
        [InlineData(null, null, null, null, 3f, "")]
        public void FiltersKeepTheProductsThatPassEveryCondition(string name, string category, float? min, float? max, float rating, string expected)
        {
            var filter = new MachineProductsFilter { Name = name, Category = category, MinPrice = min, MaxPrice = max, Rating = rating };
            // Names are sorted before joining so the row does not depend on the order the service
            // returns them in.
            Assert.Equal(expected, string.Join(",", Products(filter).Select(p => p.Name).OrderBy(n => n)));
        }

        [Fact]
        public void SearchHistoryKeepsOneEntryPerTermNewestFirst()
        {
            // Called only to start the phone with the stored properties; its result is not used.
            Products();
            var service = ServiceProvider.GetService<IMachineProductsService>();
            // Trace: "tea" gives [tea], "cola" gives [cola, tea], and "Tea" matches tea regardless
            // of case. That entry moves to the front with its first spelling, giving [tea, cola].
            foreach (var term in new[] { "tea", "cola", "Tea" })
                TestPhone.Run(() => service.GetMachineProductAsync(North, new MachineProductsFilter { Name = term }));
            Assert.Equal(new[] { "tea", "cola" }, service.GetSearchHistory());
        }

        [Fact]
        public void NavigationReplacesClearsPopsAndQuitsAtTheRoot()
        {
            // The phone starts on WelcomePage, the root the later stacks are compared against.
            TestPhone.Start();
            var navigation = ServiceProvider.GetService<INavigationService>();
            string Stack() => TestPhone.Run(() => string.Join(",", Application.Current.MainPage.Navigation.NavigationStack.Select(p => p.GetType().Name)));

            TestPhone.Run(() => navigation.PushAsync<ForgotPasswordPage>());
            // Replace swaps the ForgotPasswordPage on top for AboutPage instead of pushing onto
            // it.
            TestPhone.Run(() => navigation.PushAsync<AboutPage>(new NavigationOptions { Replace = true }));
            Assert.Equal("WelcomePage,AboutPage", Stack());
            TestPhone.Run(() => navigation.PushAsync<ForgotPasswordPage>());
            TestPhone.Run(() => navigation.PopToRootAsync());
            Assert.Equal("WelcomePage", Stack());
            // ClearHistory together with Replace leaves AboutPage as the only page, so it becomes
            // the root.
            TestPhone.Run(() => navigation.PushAsync<AboutPage>(new NavigationOptions { ClearHistory = true, Replace = true }));
            Assert.Equal("AboutPage", Stack());
            // Popping the last page quits the app rather than leaving an empty stack.
            TestPhone.Run(() => navigation.PopAsync());
            Assert.True(TestPhone.Quitted);
        }

        [Fact]
        public void ACardIsKeptOnlyForCardPaymentsAndRequiredThere()
        {
            var card = new CreditCard();
            // Card payments require a card: both input types throw when the CreditCard method
            // comes without one.
            Assert.Throws<ArgumentNullException>(() => new CreateOrderInput(PaymentMethod.CreditCard, new Address()));
            Assert.Throws<ArgumentNullException>(() => new CreateTransactionInput(1f, PaymentMethod.CreditCard));
            Assert.Same(card, new CreateOrderInput(PaymentMethod.CreditCard, new Address(), card).CreditCard);
            // Any other method drops a card that was passed, for orders and transactions alike.
            Assert.Null(new CreateOrderInput(PaymentMethod.Paypal, new Address(), card).CreditCard);
            Assert.Null(new CreateTransactionInput(1f, PaymentMethod.ApplePay, card).CreditCard);
        }

        [Fact]
        public void TransactionsAreListedNewestFirstWithRisingIds()
        {
            var service = new TransactionService();
            var first = service.CreateTransactionAsync(new CreateTransactionInput(2f, PaymentMethod.CreditCard, new CreditCard { Number = "4111" })).Result;
            var second = service.CreateTransactionAsync(new CreateTransactionInput(3f, PaymentMethod.Paypal)).Result;
            var all = service.GetTransactionsAsync().Result;
            // A transaction with id 0 is already listed after the two created ones, and the newest
            // comes first.
            Assert.Equal(new[] { second.Id, first.Id, 0 }, all.Select(t => t.Id));
            Assert.Equal(first.Id + 1, second.Id);
            // The card number 4111 is typed as Visa, while the Paypal transaction without a card
            // has no card type.
            Assert.Equal(CreditCardType.Visa, first.CreditCardType);
            Assert.Null(second.CreditCardType);
        }
    }
}
