/*
 * Loads every product of the store without a filter and builds the shared category list from them.
 * Each start reloads. The load lays the products out in two columns and adds any category name not
 * yet in the static Category.All, using the image and color of the first product that has that
 * category. The commands push the search, categories, category or product page, passing the
 * category or product as navigation data. Favorite and cart changes go through the shared
 * services.
 */
using System.Linq;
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
    /// The store's products and their categories.
    /// </summary>
    public class HomeViewModel : ViewModel
    {
        private readonly IProductService _productService;
        private LoadStatus _loadStatus;
        private Product[] _products;

        public HomeViewModel(IProductService productService, ICartService cartService)
        {
            _productService = productService;

            OpenSearchCommand = new AsyncCommand(() => _navigationService.PushAsync<SearchPage>());
            ViewCategoriesCommand = new AsyncCommand(() => _navigationService.PushAsync<CategoriesPage>());
            // CategoryViewModel.Initialize casts this data back to a Category.
            ViewCategoryCommand = new AsyncCommand<Category>(category =>
                _navigationService.PushAsync<CategoryPage>(new NavigationOptions { Data = category }));
            ViewProductCommand = new AsyncCommand<Product>(product =>
                _navigationService.PushAsync<ProductPage>(new NavigationOptions { Data = product }));
            ToggleFavoriteCommand = new AsyncCommand<Product>(product => productService.SetFavoriteStatus(product, !product.IsFavorite));
            AddToCartCommand = new Command<Product>(product => cartService.AddToCart(product));
        }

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

        public ICommand OpenSearchCommand { get; }
        public ICommand ViewCategoriesCommand { get; }
        public ICommand ViewCategoryCommand { get; }
        public ICommand ViewProductCommand { get; }
        public ICommand ToggleFavoriteCommand { get; }
        public ICommand AddToCartCommand { get; }

        public override void OnStart()
        {
            base.OnStart();

            // Not awaited, so OnStart returns at once while LoadStatus shows loading.
            LoadProductsAsync();
        }

        private async Task LoadProductsAsync()
        {
            // There is no guard here: each start runs a new load, and Products keeps the old array
            // until that load finishes.
            LoadStatus = LoadStatus.Loading;

            var products = await _productService.GetProductsAsync();

            for (var i = 0; i < products.Length; i++)
            {
                // Alternates 0 and 1 for the two-column list.
                products[i].Column = i % 2;

                // Each category of the products joins Category.All once.
                var category = products[i].Category;
                // Names are matched exactly, so "Fruit" and "fruit" become two entries.
                // Category.All is static, so its entries stay across loads.
                if (!string.IsNullOrEmpty(category) && !Category.All.Any(c => c.Name == category))
                {
                    // Later products of the same category do not change its image or color.
                    Category.All.Add(new Category { Name = category, ItemImage = products[i].ImageSource, BackgroundColor = products[i].Color });
                }
            }

            // Set after the columns are assigned, so bindings see the final layout.
            Products = products;
            LoadStatus = LoadStatus.Success;
        }
    }
}
