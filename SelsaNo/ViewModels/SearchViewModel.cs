/*
 * Runs name searches against the product service and holds the query, history, results and page
 * state for the view. SearchCommand and SetQueryCommand both end in SearchAsync. SetQueryCommand
 * first copies its parameter into Query, so a history entry searches exactly as typed text does.
 * State starts at its default, turns Loading while the service answers, then becomes Success or
 * Empty. The other commands act on one product: they open its page with the product as navigation
 * data, flip its favorite status through the service, or add it to the cart.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Resources;
using SelsaNo.Services.Cart;
using SelsaNo.Services.Navigation;
using SelsaNo.Services.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    /// <summary>
    /// Searches the store's products by name. The history is the product service's, so it outlives
    /// the page.
    /// </summary>
    public class SearchViewModel : ViewModel
    {
        private readonly IProductService _productService;
        private string _query;
        private LayoutState _state;
        private Product[] _results;

        public SearchViewModel(IProductService productService, ICartService cartService)
        {
            _productService = productService;
            SearchHistory = productService.GetSearchHistory();

            SearchCommand = new AsyncCommand(SearchAsync);
            SetQueryCommand = new AsyncCommand<string>(query =>
            {
                Query = query;
                return SearchAsync();
            });
            ClearHistoryCommand = new AsyncCommand(async () =>
            {
                // The history is cleared only when the confirmation returns true; any other answer
                // leaves it as it was.
                if (await _modalService.ConfirmAsync(Resource.ClearHistoryMessage))
                {
                    SearchHistory.Clear();
                }
            });
            ViewProductCommand = new AsyncCommand<Product>(product =>
                _navigationService.PushAsync<ProductPage>(new NavigationOptions { Data = product }));
            // The service receives the negation of the product's current IsFavorite; the command
            // itself does not change the flag.
            ToggleFavoriteCommand = new AsyncCommand<Product>(product => productService.SetFavoriteStatus(product, !product.IsFavorite));
            AddToCartCommand = new Command<Product>(product => cartService.AddToCart(product));
        }

        public string Query
        {
            get => _query;
            set => SetProperty(ref _query, value);
        }

        /// <summary>
        /// None (the history shows) until the first search.
        /// </summary>
        public LayoutState State
        {
            get => _state;
            private set => SetProperty(ref _state, value);
        }

        public ObservableCollection<string> SearchHistory { get; }

        public Product[] Results
        {
            get => _results;
            private set => SetProperty(ref _results, value);
        }

        public ICommand SearchCommand { get; }

        /// <summary>
        /// Searches the history entry given as its parameter again.
        /// </summary>
        public ICommand SetQueryCommand { get; }

        public ICommand ClearHistoryCommand { get; }
        public ICommand ViewProductCommand { get; }
        public ICommand ToggleFavoriteCommand { get; }
        public ICommand AddToCartCommand { get; }

        /// <summary>
        /// Lists the products whose name contains the query; an empty query searches nothing.
        /// </summary>
        private async Task SearchAsync()
        {
            if (string.IsNullOrWhiteSpace(Query))
            {
                return;
            }

            // Because the blank check comes first, a blank or whitespace query leaves the previous
            // results and State untouched.
            State = LayoutState.Loading;

            var results = await _productService.GetProductsAsync(new ProductFilter { Name = Query });
            for (var i = 0; i < results.Length; i++)
            {
                // Column alternates with the index: five results get 0, 1, 0, 1, 0.
                results[i].Column = i % 2;
            }

            Results = results;
            State = results.Length > 0 ? LayoutState.Success : LayoutState.Empty;
        }
    }
}
