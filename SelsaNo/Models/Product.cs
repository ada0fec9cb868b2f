using System;
using System.Collections.ObjectModel;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelsaNo.Models
{
    /// <summary>
    /// A product of a machine. The values the screens change raise PropertyChanged.
    /// </summary>
    public class Product : ObservableObject
    {
        private int _quantity;
        private bool _isFavorite;
        private bool _isInCart;
        private bool _visible;

        public Product()
        {
            // The review count follows the reviews list.
            Reviews.CollectionChanged += (s, e) => OnPropertyChanged(nameof(ReviewCount));
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public float Price { get; set; }

        public int Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        public int Minimum { get; set; }

        public int Maximum { get; set; }

        public string Category { get; set; }

        public string Barcode { get; set; }

        public int AvailableQuantity { get; set; }

        public float Rating { get; set; }

        public float Discount { get; set; }

        public Color Color { get; set; }

        public string ImageSource { get; set; }

        public bool IsFavorite
        {
            get => _isFavorite;
            set => SetProperty(ref _isFavorite, value);
        }

        public bool IsInCart
        {
            get => _isInCart;
            set => SetProperty(ref _isInCart, value);
        }

        /// <summary>
        /// Whether the Save button of the stock list shows for this product.
        /// </summary>
        public bool visible
        {
            get => _visible;
            set => SetProperty(ref _visible, value);
        }

        public ObservableCollection<Review> Reviews { get; } = new ObservableCollection<Review>();

        public int ReviewCount => Reviews.Count;

        /// <summary>
        /// Column (0 or 1) of the two-column list the product is shown in.
        /// </summary>
        public int Column { get; set; }
    }
}
