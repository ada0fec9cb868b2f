using Color = System.Drawing.Color;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelsaNo.Contracts;
using SelsaNo.Helpers;
using SelsaNo.Models;
using SelsaNo.ViewModels;
using Image = Xamarin.Forms.Image;
using Syncfusion.SfRating.XForms;
using Xamarin.CommunityToolkit.Converters;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductPage : Page
    {
        // BÖLÜM 1: Getter/Setter Sınıf Elemanları
        public ProductViewModel ViewModel
        {
            get => BindingContext as ProductViewModel;
            set => BindingContext = value;
        }

        // BÖLÜM 2: Constructor ve Initialization
        public ProductPage()
        {
            InitializeComponent();
        }

        public ProductPage(ProductViewModel viewModel) : this() => ViewModel = viewModel;

        // BÖLÜM 3: Override Metotları
        protected override bool OnBackButtonPressed()
        {
            Shell.Current.GoToAsync("..", true);
            return true;
        }
        // BÖLÜM 4: Diğer Metotlar
        private void InitializeComponent()
        {
            var productImage = new Image { Aspect = Aspect.AspectFill };
            productImage.SetBinding(Image.SourceProperty, "Product.ImageSource");

            var backButton = new Button { Text = "←" };
            backButton.SetBinding(Button.CommandProperty, "GoBackCommand");

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, "Product.Price");

            var favoriteButton = new Button { Text = "♥" };
            favoriteButton.SetBinding(Button.CommandProperty, "ToggleFavoriteCommand");

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "Product.Name");

            var availableQuantityLabel = new Label();
            availableQuantityLabel.SetBinding(Label.TextProperty, "Product.AvailableQuantity");

            var rating = new SfRating();
            rating.SetBinding(SfRating.ValueProperty, "Product.Rating");

            var ratingLabel = new Label();
            ratingLabel.SetBinding(Label.TextProperty, "Product.Rating");

            var reviewsButton = new Button();
            reviewsButton.SetBinding(Button.CommandProperty, "ShowReviewsCommand");
            reviewsButton.SetBinding(Button.TextProperty, "Product.ReviewCount");

            var decreaseButton = new Button { Text = "-" };
            decreaseButton.SetBinding(Button.CommandProperty, "ChangeQuantityCommand");

            var quantityLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            quantityLabel.SetBinding(Label.TextProperty, "Product.Quantity");

            var increaseButton = new Button { Text = "+" };
            increaseButton.SetBinding(Button.CommandProperty, "ChangeQuantityCommand");

            var addToCartButton = new Button { Text = "Sepete Ekle" };
            addToCartButton.SetBinding(Button.CommandProperty, "AddToCartCommand");
            addToCartButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Product.IsInCart", converter: new InvertedBoolConverter()));

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { backButton, favoriteButton }
                        },
                        productImage,
                        nameLabel,
                        priceLabel,
                        availableQuantityLabel,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { rating, ratingLabel, reviewsButton }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { decreaseButton, quantityLabel, increaseButton }
                        },
                        addToCartButton
                    }
                }
            };
        }
    }
}
