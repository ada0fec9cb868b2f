using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.Services.Products {
    /// <summary>
    /// Represents a product filter that will be use to search through products.
    /// </summary>
    public class MachineFilter : ObservableObject {
        /// <summary>
        /// Every property except Category raises change notification through SetProperty. Category
        /// is a plain auto-property and raises none.
        /// </summary>
        private string? _name = null;
        private float? _minPrice = null;
        private float? _maxPrice = null;
        /// <summary>
        /// The setters store any value as given. Null prices and a rating of 0 are the starting
        /// values.
        /// </summary>
        private float _rating = 0f;
        private bool _discount = false;
        private bool _sameDayDelivery = false;
        private bool _freeShipping = false;

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        public string? Name {
            get => _name;
            // The name is stored trimmed, so " cola " reads back as "cola". An all-space name
            // becomes an empty string, and null stays null.
            set => SetProperty(ref _name, value?.Trim());
        }

        /// <summary>
        /// Gets or sets the category of the product.
        /// </summary>
        public string? Category { get; set; } = null;

        /// <summary>
        /// Gets or sets the minimum product price.
        /// </summary>
        public float? MinPrice {
            get => _minPrice;
            set => SetProperty(ref _minPrice, value);
        }

        /// <summary>
        /// Gets or sets the maximum product price.
        /// </summary>
        public float? MaxPrice {
            get => _maxPrice;
            set => SetProperty(ref _maxPrice, value);
        }

        /// <summary>
        /// Gets or sets the rating of the product.
        /// </summary>
        public float Rating {
            get => _rating;
            set => SetProperty(ref _rating, value);
        }

        /// <summary>
        /// Gets or sets whether the product has a discount or not.
        /// </summary>
        public bool Discount {
            get => _discount;
            set => SetProperty(ref _discount, value);
        }

        /// <summary>
        /// Gets or sets whether the shipping of the product is free or not.
        /// </summary>
        public bool FreeShipping {
            get => _freeShipping;
            set => SetProperty(ref _freeShipping, value);
        }

        /// <summary>
        /// Gets or sets whether the prodcut is eligible for same day delivery.
        /// </summary>
        public bool SameDayDelivery {
            get => _sameDayDelivery;
            set => SetProperty(ref _sameDayDelivery, value);
        }

        /// <summary>
        /// Creates a shallow copy of this product filter instance.
        /// </summary>
        public MachineFilter Clone() {
            // MemberwiseClone copies every field. All of them are value types or immutable
            // strings, so changing the copy's properties leaves this instance unchanged.
            return (MachineFilter)MemberwiseClone();
        }
    }
}
