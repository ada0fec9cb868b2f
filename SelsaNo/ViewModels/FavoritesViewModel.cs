/*
 * Exposes the product service's favorite products and a command that asks for confirmation before
 * clearing one product's favorite status.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SelsaNo.Controls;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Resources;
using SelsaNo.Services;
using SelsaNo.Services.Modals;
using SelsaNo.Services.Navigation;
using SelsaNo.Services.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SelsaNo.ViewModels;

public class FavoritesViewModel : ViewModel
{
    public FavoritesViewModel(IProductService productService)
    {
        Favorites = productService.GetFavoriteProducts();
        RemoveItemCommand = new AsyncCommand<Product>(async product =>
        {
            var removeFav = await _modalService.ConfirmAsync(
                message: Resource.FavoriteRemoveConfirmation);

            // Only a confirmed prompt changes the favorite status; declining leaves the product as
            // it was.
            if (removeFav)
            {
                productService.SetFavoriteStatus(product, false);
            }

            // SwipeViewEx.Close runs whether or not the removal was confirmed, so a cancelled
            // prompt still reaches it.
            SwipeViewEx.Close(product);
        });
    }

    public ReadOnlyObservableCollection<Product> Favorites { get; }

    public ICommand RemoveItemCommand { get; }
}
