using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SelsaNo.Services.Products
{
    public interface IProductService
    {
        /// <summary>
        /// The products of the store's machine that pass the filter (all of them without one).
        /// </summary>
        Task<Models.Product[]> GetProductsAsync(ProductFilter filter = null);

        /// <summary>
        /// The searched names, newest first.
        /// </summary>
        ObservableCollection<string> GetSearchHistory();

        /// <summary>
        /// The live list of favorite products.
        /// </summary>
        ReadOnlyObservableCollection<Models.Product> GetFavoriteProducts();

        Task SetFavoriteStatus(Models.Product product, bool isFavorite);
    }
}
