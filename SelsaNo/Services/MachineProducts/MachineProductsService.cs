/*
 * Loads a machine's products from the server, maps each one to a display product, then narrows the
 * list with an optional filter. The filter builds a chain of deferred Where clauses that runs only
 * at the final ToArray. A non-blank name search also updates an in-memory search history, which is
 * kept most-recent-first and exposed live through GetSearchHistory. Favorite status comes from a
 * comma-separated list of names in the application's stored properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SelsaNo.Services.IxterelServer;

namespace SelsaNo.Services.MachineProducts
{
    public class MachineProductsService : IMachineProductsService
    {
        private readonly IIxterelServer _ixterelServerService;

        private readonly ObservableCollection<Models.Product> _favorites;
        private readonly ReadOnlyObservableCollection<Models.Product> _favoritesReadonly;
        /// <summary>
        /// Holds search terms with the newest first, and lasts only as long as this service
        /// instance.
        /// </summary>
        private readonly ObservableCollection<string> _searchHistory;

        
        public MachineProductsService()
        {
            // The server client is resolved once here, so the service provider must have it
            // registered before construction.
            _ixterelServerService = ServiceProvider.GetService<IIxterelServer>();

            _searchHistory = new ObservableCollection<string>();
        }

        #region Overrides

        public async Task<Models.Product[]> GetMachineProductAsync(Guid MachineId, MachineProductsFilter filter = null)
        {
            var MarketProductList = await _ixterelServerService.GetMachineProductListAsync(MachineId);
            await Task.Delay(1000);

            var all = new List<Models.Product>();

            foreach (DataModels.MarketProduct marketProduct in MarketProductList)
            {
                all.Add(CreateProduct(marketProduct));
            }

            IEnumerable<Models.Product> products = all;

            // A null filter returns every mapped product without filtering.
            if (filter is object)
            {
                if (!string.IsNullOrWhiteSpace(filter.Name))
                {
                    products = products.Where(p => p.Name.Contains(filter.Name, StringComparison.OrdinalIgnoreCase));

                    // Matching ignores case, so searching "bread" after "Bread" moves the existing
                    // entry: ["milk","Bread"] becomes ["Bread","milk"], and the earlier spelling
                    // is kept.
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
                    // Equals is called on the filter's value, so a product with a null category
                    // fails the match instead of throwing.
                    products = products.Where(p => filter.Category.Equals(p.Category, StringComparison.OrdinalIgnoreCase));
                }

                if (filter.MinPrice.HasValue)
                {
                    // Both price bounds are inclusive: with MinPrice 5 and MaxPrice 10, products
                    // priced at 5 and at 10 are both kept.
                    products = products.Where(p => p.Price >= filter.MinPrice);
                }

                if (filter.MaxPrice.HasValue)
                {
                    products = products.Where(p => p.Price <= filter.MaxPrice);
                }

                // Zero means there is no rating filter. Every mapped product is given a rating of
                // 2.5, so a filter of 2.5 or less keeps them all and any higher value removes them
                // all.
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

        /// <summary>
        /// Maps a server product to the product the screens show; ProductService maps the same way.
        /// </summary>
        public static Models.Product CreateProduct(DataModels.MarketProduct marketProduct)
        {
            string img;
            // A null or empty image URL falls back to a bundled placeholder image.
            if (string.IsNullOrEmpty(marketProduct.ImageURL))
            {
                img = "broccoli.png";
            }
            else
            {
                img = marketProduct.ImageURL;
            }

            bool isFavorite;
            if (Application.Current.Properties.ContainsKey("Id_favorites"))
            {
                var value = Application.Current.Properties["Id_favorites"] as string;
                if (!string.IsNullOrEmpty(value))
                {
                    // A stored value of "Milk, Bread" splits and trims to ["Milk","Bread"], and
                    // the product name must match one of them exactly, including case.
                    isFavorite = value.Split(',').Select(f => f.Trim()).ToList().Contains(marketProduct.Name);
                }
                else
                {
                    isFavorite = false;
                }
            }
            else
            {
                isFavorite = false;
            }


            // The server's Status becomes Category, and Quantity fills both Quantity and
            // AvailableQuantity.
            return new Models.Product()
            {
                Id = marketProduct.Id,
                Name = marketProduct.Name,
                Price = (float)marketProduct.Price,
                Quantity = marketProduct.Quantity,
                Minimum = marketProduct.MinimumQuantity,
                Maximum = marketProduct.MaximumQuantity,
                Category = marketProduct.Status,
                Barcode = marketProduct.Barcode,
                AvailableQuantity = marketProduct.Quantity,
                Rating = 2.5f,
                IsFavorite = isFavorite,
                Color = Color.FromHex("#D2FFD0"),
                ImageSource = img
            };
        }

        /// <summary>
        /// Returns the live collection, so callers see later searches and can change the history
        /// directly.
        /// </summary>
        public ObservableCollection<string> GetSearchHistory() => _searchHistory;

        #endregion
    }
}
