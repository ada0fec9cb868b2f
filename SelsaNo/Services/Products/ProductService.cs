using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SelsaNo.Services.IxterelServer;
using SelsaNo.Services.MachineProducts;
using Xamarin.Forms;

namespace SelsaNo.Services.Products
{
    /// <summary>
    /// The products of the store's machine, as the customer sees them. A product keeps its instance
    /// across loads, so what the customer changes on it (favorite, cart, quantity, reviews) shows
    /// on every screen. Favorites and recent searches are kept as MachineProductsService keeps
    /// them.
    /// </summary>
    public class ProductService : IProductService
    {
        private readonly IIxterelServer _ixterelServerService;
        private readonly ObservableCollection<Models.Product> _favorites;
        private readonly ReadOnlyObservableCollection<Models.Product> _favoritesReadonly;
        private readonly ObservableCollection<string> _searchHistory;
        private Models.Product[] _products = { };

        public ProductService(IIxterelServer ixterelServerService)
        {
            _ixterelServerService = ixterelServerService;
            _favorites = new ObservableCollection<Models.Product>();
            _favoritesReadonly = new ReadOnlyObservableCollection<Models.Product>(_favorites);
            _searchHistory = new ObservableCollection<string>();
        }

        public async Task<Models.Product[]> GetProductsAsync(ProductFilter filter = null)
        {
            var marketProducts = await _ixterelServerService.GetMarketProductsAsync();

            // A product loaded before is kept as it is; a new one is mapped from the server.
            _products = marketProducts.Select(m => _products.FirstOrDefault(p => p.Id == m.Id) ?? MachineProductsService.CreateProduct(m)).ToArray();

            foreach (var product in _products.Where(p => p.IsFavorite && !_favorites.Contains(p)))
            {
                _favorites.Add(product);
            }

            IEnumerable<Models.Product> products = _products;

            if (filter is object)
            {
                if (!string.IsNullOrWhiteSpace(filter.Name))
                {
                    products = products.Where(p => p.Name.Contains(filter.Name, StringComparison.OrdinalIgnoreCase));

                    // One entry per term in any case: searching "Tea" after "tea" moves "tea" to the
                    // front instead of adding a second entry.
                    var search = _searchHistory.FirstOrDefault(s => s.Equals(filter.Name, StringComparison.OrdinalIgnoreCase));
                    if (search is null)
                    {
                        _searchHistory.Insert(0, filter.Name);
                    }
                    else
                    {
                        _searchHistory.Move(_searchHistory.IndexOf(search), 0);
                    }
                }

                if (!string.IsNullOrWhiteSpace(filter.Category))
                {
                    products = products.Where(p => filter.Category.Equals(p.Category, StringComparison.OrdinalIgnoreCase));
                }

                if (filter.MinPrice.HasValue)
                {
                    products = products.Where(p => p.Price >= filter.MinPrice);
                }

                if (filter.MaxPrice.HasValue)
                {
                    products = products.Where(p => p.Price <= filter.MaxPrice);
                }

                if (filter.Rating != 0)
                {
                    products = products.Where(p => p.Rating >= filter.Rating);
                }

                if (filter.Discount)
                {
                    products = products.Where(p => p.Discount > 0);
                }
            }

            return products.ToArray();
        }

        public ObservableCollection<string> GetSearchHistory() => _searchHistory;

        public ReadOnlyObservableCollection<Models.Product> GetFavoriteProducts()
        {
            // Not awaited: the list fills in once the products are loaded.
            GetProductsAsync();
            return _favoritesReadonly;
        }

        /// <summary>
        /// Saves the favorite names, comma-separated, under "Id_favorites".
        /// </summary>
        public async Task SetFavoriteStatus(Models.Product product, bool isFavorite)
        {
            product.IsFavorite = isFavorite;

            var names = GetFavoriteNames();
            names.Remove(product.Name);

            if (isFavorite)
            {
                names.Add(product.Name);
                if (!_favorites.Contains(product))
                {
                    _favorites.Add(product);
                }
            }
            else
            {
                _favorites.Remove(product);
            }

            Application.Current.Properties["Id_favorites"] = string.Join(",", names);
            await Application.Current.SavePropertiesAsync();
        }

        private static List<string> GetFavoriteNames()
        {
            Application.Current.Properties.TryGetValue("Id_favorites", out var value);
            return (value as string ?? "").Split(',').Select(f => f.Trim()).Where(f => f != "").ToList();
        }
    }
}
