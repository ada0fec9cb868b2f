/*
 * Shows one product and edits it in place. Initialize takes the Product from the navigation data,
 * and every command works on that same instance, so Initialize must run before any command.
 * Favorite and cart changes go through the shared product and cart services.
 */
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
    /// One product, passed as navigation data.
    /// </summary>
    public class ProductViewModel : ViewModel
    {
        private Product _product;

        public ProductViewModel(IProductService productService, ICartService cartService)
        {
            ToggleFavoriteCommand = new AsyncCommand(() => productService.SetFavoriteStatus(Product, !Product.IsFavorite));
            ShowReviewsCommand = new AsyncCommand(() =>
                _navigationService.PushAsync<ReviewsPage>(new NavigationOptions { Data = Product }));
            AddToCartCommand = new Command(() => cartService.AddToCart(Product));

            // The quantity never drops below 1.
            ChangeQuantityCommand = new Command<int>(delta =>
            {
                // At quantity 1 a delta of -1 is ignored; at quantity 2 it gives 1. A delta of 0
                // at quantity 1 is ignored too.
                if (delta > 0 || Product.Quantity > 1)
                {
                    Product.Quantity += delta;
                }
            });
        }

        public Product Product
        {
            get => _product;
            private set => SetProperty(ref _product, value);
        }

        public ICommand ToggleFavoriteCommand { get; }
        public ICommand ShowReviewsCommand { get; }
        public ICommand AddToCartCommand { get; }

        /// <summary>
        /// Its parameter is the change, -1 or 1.
        /// </summary>
        public ICommand ChangeQuantityCommand { get; }

        public override void Initialize(object navigationData)
        {
            base.Initialize(navigationData);
            // Navigation data that is not a Product makes this cast throw.
            Product = (Product)navigationData;
        }
    }
}
