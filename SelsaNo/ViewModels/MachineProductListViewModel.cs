/*
 * Loads the products of one machine and shows them through a filtered, read-only view. Initialize
 * stores the machine passed in navigation. OnStart then starts the load without awaiting it, which
 * needs that machine to be set. The load fetches the products, builds the category choices and
 * fills the full list in _items. ApplyFilters rebuilds Items from _items whenever the search text,
 * selected category or max-quantity switch changes, so the full list is never altered by
 * filtering.
 */
using SelsaNo.Models;
using SelsaNo.Services.MachineProducts;
using SelsaNo.Services.Navigation;
using SelsaNo.Pages;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using System.Net.NetworkInformation;
using System.Collections;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;

namespace SelsaNo.ViewModels
{
    public class MachineProductListViewModel : ViewModel
    {
        /// <summary>
        /// Every products fetch goes through this service.
        /// </summary>
        private readonly IMachineProductsService _machineProductsService;
        private LayoutState _loadState = LayoutState.Loading;
        private Machine _machine;
        /// <summary>
        /// Holds the full unfiltered product list from the last successful load; ApplyFilters
        /// always starts from it.
        /// </summary>
        private ObservableCollection<Product> _items;
        private ObservableCollection<string> _categoryList;
        /// <summary>
        /// Backs Items and is replaced with a new collection on each filter pass, so bindings see a
        /// property change rather than item changes.
        /// </summary>
        private ReadOnlyObservableCollection<Product> _filteredItems;
        private string _searchText;
        private string _selectedCategory;
        private bool _isMaxQtyFilterEnabled;

        public LayoutState LoadState
        {
            get { return _loadState; }
            private set { SetProperty(ref _loadState, value); }
        }

        public ReadOnlyObservableCollection<Product> Items
        {
            get { return _filteredItems; }
            private set { SetProperty(ref _filteredItems, value); }
        }

        public ObservableCollection<string> CategoryList
        {
            get { return _categoryList; }
            private set { SetProperty(ref _categoryList, value); }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (SetProperty(ref _searchText, value))
                {
                    ApplyFilters();
                }
            }
        }

        public string SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                if (SetProperty(ref _selectedCategory, value))
                {
                    ApplyFilters();
                }
            }
        }

        public bool IsMaxQtyFilterEnabled
        {
            get { return _isMaxQtyFilterEnabled; }
            set
            {
                if (SetProperty(ref _isMaxQtyFilterEnabled, value))
                {
                    ApplyFilters();
                }
            }
        }

        /// <summary>
        /// Pushes the AddProduct page; while a push is running, the command will not start another.
        /// </summary>
        public ICommand AddProductCommand { get; }



        public MachineProductListViewModel(IMachineProductsService machineProductsService)
        {
            _machineProductsService = machineProductsService;
            

            AddProductCommand = new AsyncCommand(() =>
            {
                return _navigationService.PushAsync<AddProduct>();
            }, allowsMultipleExecutions: false);
        }

        /// <summary>
        /// Starts the load without awaiting it, so this returns before any products arrive.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            LoadItemsAsync();
        }

        public override void Initialize(object navigationData)
        {
            base.Initialize(navigationData);
            _machine = (Machine)navigationData;
        }

        /// <summary>
        /// Fetches the products, derives the category list and publishes the items, moving
        /// LoadState to Success on completion or to Empty if the fetch throws.
        /// </summary>
        async Task LoadItemsAsync()
        {
            // Stores the current machine id in app-wide state before the fetch starts.
            GlobalResources.App.ID = _machine.Id;
            
            Product[] products;
            try
            {
                products = await _machineProductsService.GetMachineProductAsync(_machine.Id); // Retrieving products 
            }
            catch (Exception ex)
            {
                LoadState = LayoutState.Empty;
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                return;
            }
            LoadState = LayoutState.Loading; 

            string categoryString = "";

            string[] allCategories = { }; 
            string[] categories = { "No Category" }; 

            // Joins every non-empty category with commas, so a product whose category already
            // holds commas adds each part separately.
            foreach (Product product in products)
            {
                if (!(string.IsNullOrEmpty(product.Category)))
                {
                    if (string.IsNullOrEmpty(categoryString))
                    {
                        categoryString = product.Category;  
                    }
                    else
                    {
                        categoryString = categoryString + "," + product.Category;
                    }
                }
            }
            if (!string.IsNullOrEmpty((categoryString)))
            {
                // After this prepend the string always holds a comma, so the split always runs.
                // For example, "Snacks,Drinks,Snacks" becomes "No Category,Snacks,Drinks,Snacks",
                // which splits and loses its duplicates as No Category, Snacks, Drinks.
                categoryString = "No Category," + categoryString; // Combining string into one big string
                if (categoryString.Contains(","))
                {
                    allCategories = categoryString.Split(","); // Splitting the string into array accordingly to where the "," is 
                    
                }
                    categories = allCategories.Distinct().ToArray(); // removing duplicates 
                
            }
            // Keeps "No Category" at the front and sorts the rest, giving No Category, Drinks,
            // Snacks for the example above. When no product has a category, the list is just No
            // Category.
            categories = categories.Where(c => c != "No Category").OrderBy(c => c).Prepend("No Category").ToArray(); // Sorting categories with "No Category" first

            CategoryList = new ObservableCollection<string>(categories.ToList()); //  Every category that exists within the machine Inventory is put into a List 
  

            // _items must be set before SelectedCategory, because that setter runs ApplyFilters,
            // which reads _items.
            _items = new ObservableCollection<Product>(products); 
            Items = new ReadOnlyObservableCollection<Product>(_items);
            SelectedCategory = "No Category"; 
            // Called directly because the SelectedCategory setter only filters when the value
            // changes, and on a reload it is already "No Category".
            ApplyFilters();
            LoadState = LayoutState.Success;
        }
        
        private void ApplyFilters()

        {
            IEnumerable<Product> filteredProducts = _items.AsEnumerable(); // original collection of products
            // The match ignores case and looks for the search text inside the name or inside any
            // space-separated barcode token. Searching "123" matches the barcode "A1234 B99".
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                filteredProducts = filteredProducts.Where(p =>
                        p.Name.ToLower().Contains(SearchText.ToLower()) || p.Barcode.Split(' ').Any(b => b.ToLower().Contains(SearchText.ToLower())));
            }

            // A blank selection or "No Category" applies no category filter and shows every
            // product.
            if (!string.IsNullOrWhiteSpace(SelectedCategory) && SelectedCategory != "No Category")
            {
                // Split the selected category string by commas and convert it to a list of categories
                var selectedCategories = SelectedCategory.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                         .Select(c => c.Trim())
                                                         .ToList();

                // Keeps products where a trimmed selected entry equals one of the product's
                // trimmed categories; products with a null Category never pass.
                filteredProducts = filteredProducts.Where(p =>
                {
                    // Split the product's category string by commas and convert it to a list of categories
                    var productCategories = p.Category?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                        .Select(c => c.Trim())
                                                        .ToList();

                    // Check if any of the selected categories exist in the product's categories
                    return productCategories != null && selectedCategories.Any(sc => productCategories.Contains(sc));
                });
            }

            // The filters combine: a product must pass every enabled one.
            if (IsMaxQtyFilterEnabled)
            {
                filteredProducts = filteredProducts.Where(p => p.Maximum > 0);
            }
            Items = new ReadOnlyObservableCollection<Product>(new ObservableCollection<Product>(filteredProducts.ToList()));
            // Updated filtered collection of products
        }
    }
}
