using System.Windows.Input;
using SelsaNo.Models;
using Xamarin.Forms;

namespace SelsaNo.Controls
{
    /// <summary>
    /// A product card: tapping it views the product; the heart and the add button run their
    /// commands with the product.
    /// </summary>
    public partial class ProductView : ContentView
    {
        public static readonly BindableProperty ProductProperty = BindableProperty.Create(
            nameof(Product), typeof(Product), typeof(ProductView));
        public static readonly BindableProperty AddToCartCommandProperty = BindableProperty.Create(
            nameof(AddToCartCommand), typeof(ICommand), typeof(ProductView));
        public static readonly BindableProperty ToggleFavoriteCommandProperty = BindableProperty.Create(
            nameof(ToggleFavoriteCommand), typeof(ICommand), typeof(ProductView));
        public static readonly BindableProperty ViewCommandProperty = BindableProperty.Create(
            nameof(ViewCommand), typeof(ICommand), typeof(ProductView));

        public ProductView()
        {
            InitializeComponent();
        }

        public Product Product
        {
            get => (Product)GetValue(ProductProperty);
            set => SetValue(ProductProperty, value);
        }

        public ICommand AddToCartCommand
        {
            get => (ICommand)GetValue(AddToCartCommandProperty);
            set => SetValue(AddToCartCommandProperty, value);
        }

        public ICommand ToggleFavoriteCommand
        {
            get => (ICommand)GetValue(ToggleFavoriteCommandProperty);
            set => SetValue(ToggleFavoriteCommandProperty, value);
        }

        public ICommand ViewCommand
        {
            get => (ICommand)GetValue(ViewCommandProperty);
            set => SetValue(ViewCommandProperty, value);
        }
    }
}
