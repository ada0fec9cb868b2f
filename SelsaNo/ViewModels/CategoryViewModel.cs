/*
 * Shows the products of one category and lets the customer narrow them with Filter. Initialize
 * takes the Category from the navigation data and copies its name into Filter.Category, so it must
 * run before OnStart. OnStart, LoadCommand and FilterCommand all run the same load, which queries
 * the product service with Filter, sets each product's column in the two-column layout and then
 * publishes Products. The per-product commands open ProductPage, flip the favorite flag through
 * the product service, or add the product to the cart.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services.Cart;
using SelsaNo.Services.Navigation;
using SelsaNo.Services.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    /// <summary>
    /// The products of one category, passed as navigation data, that pass Filter.
    /// </summary>
    public class CategoryViewModel : ViewModel
    {
        private readonly IProductService _productService;
        private Category _category;
        private LoadStatus _loadStatus;
        private Product[] _products;

        public CategoryViewModel(IProductService productService, ICartService cartService)
        {
            _productService = productService;

            LoadCommand = new AsyncCommand(LoadProductsAsync);
            // Runs the same load as LoadCommand after the customer edits Filter, so the loading
            // guard also keeps it from overlapping a refresh.
            FilterCommand = new AsyncCommand(LoadProductsAsync);
            ViewProductCommand = new AsyncCommand<Product>(product =>
                _navigationService.PushAsync<ProductPage>(new NavigationOptions { Data = product }));
            ToggleFavoriteCommand = new AsyncCommand<Product>(product => productService.SetFavoriteStatus(product, !product.IsFavorite));
            AddToCartCommand = new Command<Product>(product => cartService.AddToCart(product));
        }

        public Category Category
        {
            get => _category;
            private set => SetProperty(ref _category, value);
        }

        /// <summary>
        /// Its Category is the page's category; FilterCommand applies the rest.
        /// </summary>
        public ProductFilter Filter { get; } = new ProductFilter();

        public LoadStatus LoadStatus
        {
            get => _loadStatus;
            private set => SetProperty(ref _loadStatus, value);
        }

        public Product[] Products
        {
            get => _products;
            private set => SetProperty(ref _products, value);
        }

        public ICommand LoadCommand { get; }
        public ICommand FilterCommand { get; }
        public ICommand ViewProductCommand { get; }
        public ICommand ToggleFavoriteCommand { get; }
        public ICommand AddToCartCommand { get; }

        public override void Initialize(object navigationData)
        {
            base.Initialize(navigationData);
            // Navigation data that is not a Category makes this cast throw.
            Category = (Category)navigationData;
            Filter.Category = Category.Name;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Not awaited, so the page appears while LoadStatus shows loading.
            LoadProductsAsync();
        }

        private async Task LoadProductsAsync()
        {
            // The pull-to-refresh, bound to LoadStatus, runs LoadCommand as loading shows: one load at a time.
            if (LoadStatus == LoadStatus.Loading)
            {
                return;
            }

            LoadStatus = LoadStatus.Loading;

            // A non-blank Filter.Name also records the term in the product service's search
            // history.
            var products = await _productService.GetProductsAsync(Filter);
            for (var i = 0; i < products.Length; i++)
            {
                // Five products get the columns 0, 1, 0, 1, 0.
                products[i].Column = i % 2;
            }

            Products = products;
            LoadStatus = LoadStatus.Success;
        }
    }
}
