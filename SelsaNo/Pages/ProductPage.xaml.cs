/*
 * Builds the product detail screen in code: the product image sits centered 100 units from the
 * top, underneath a scroll view whose 230-unit top padding lets the details sheet scroll up over
 * it. Its labels and buttons bind to Product fields and commands on the view model that
 * ViewModelLocator wires up.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelsaNo.Controls;
using SelsaNo.Effects;
using SelsaNo.Models;
using SelsaNo.ViewModels;
using Image = Xamarin.Forms.Image;
using Syncfusion.SfRating.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.EffectsView;
using Xamarin.CommunityToolkit.Converters;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductPage : Page
    {
        public ProductViewModel ViewModel
        {
            get => BindingContext as ProductViewModel;
            set => BindingContext = value;
        }

        public ProductPage()
        {
            InitializeComponent();
        }

        public ProductPage(ProductViewModel viewModel) : this() => ViewModel = viewModel;

        /// <summary>
        /// Takes over the hardware back button to run GoBackCommand and reports the press as
        /// handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ViewModel.GoBackCommand.Execute(null);
            return true;
        }

        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
            BackgroundColor = GetResource<Color>("BackgroundPrimaryColor");

            var rootLayout = new AbsoluteLayout
            {
                IsClippedToBounds = true
            };

            var productImage = new Image
            {
                HeightRequest = 250
            };
            AbsoluteLayout.SetLayoutBounds(productImage, new Rectangle(0.5, 100, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(productImage, AbsoluteLayoutFlags.XProportional);
            productImage.SetBinding(Image.SourceProperty, new Binding("Product.ImageSource"));
            rootLayout.Children.Add(productImage);

            var mainGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("50,*"),
                RowSpacing = 5,
                StyleClass = new List<string> { "FillAbsoluteLayout" }
            };
            mainGrid.SetValue(SafeAreaEffect.SafeAreaProperty, Sides.All);

            var backButton = new SfEffectsView
            {
                Margin = new Thickness(5, 0, 0, 0),
                CornerRadius = new Thickness(25),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 50
            };
            backButton.SetBinding(SfEffectsView.TouchUpCommandProperty, new Binding("GoBackCommand"));
            backButton.Content = new Image
            {
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = GetResource<string>("AppIcons"),
                    Glyph = Icons.Icon.ARROW_LEFT_2,
                    Color = Color.Black
                }
            };
            mainGrid.Children.Add(backButton);

            var scrollView = new ScrollViewEx
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(scrollView, 1);
            scrollView.SetValue(ScrollViewEx.IsBounceEnabledProperty, false);

            var scrollContent = new ContentView
            {
                Padding = new Thickness(0, 230, 0, 0)
            };
            scrollContent.SetBinding(VisualElement.MinimumHeightRequestProperty,
                new Binding("Height", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ScrollView))));

            var detailsBorder = new SfBorder
            {
                Padding = new Thickness(15),
                BorderWidth = 0,
                CornerRadius = new Thickness(10, 10, 0, 0),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            detailsBorder.SetValue(SfBorder.BackgroundColorProperty, GetResource<Color>("BackgroundSecondaryColor"));

            var detailsStack = new StackLayout
            {
                Spacing = 0
            };

            var priceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var priceLabel = new Label
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 20,
                TextColor = GetResource<Color>("PrimaryDarkColor"),
                VerticalOptions = LayoutOptions.Center
            };
            priceLabel.SetBinding(Label.TextProperty, new Binding("Product.Price", stringFormat: "{0:C2}"));
            priceRow.Children.Add(priceLabel);

            var favoriteButton = new SfEffectsView
            {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = GetResource<Style>("ScaleEffectsView")
            };
            favoriteButton.SetBinding(SfEffectsView.TouchUpCommandProperty, new Binding("ToggleFavoriteCommand"));

            var favoriteImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 23,
                Source = new FontImageSource
                {
                    FontFamily = GetResource<string>("AppIcons"),
                    Glyph = "\uE906",
                    Color = GetResource<Color>("TextSecondaryColor")
                }
            };

            var favoriteTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("Product.IsFavorite"),
                Value = "True"
            };
            favoriteTrigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new FontImageSource
                {
                    FontFamily = GetResource<string>("AppIcons"),
                    Glyph = "\uE913",
                    Color = Color.FromHex("#FE585A")
                }
            });
            favoriteImage.Triggers.Add(favoriteTrigger);

            favoriteButton.Content = favoriteImage;
            priceRow.Children.Add(favoriteButton);
            detailsStack.Children.Add(priceRow);

            var nameLabel = new Label
            {
                Margin = new Thickness(0, -5, 0, 0),
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(0, -10) : new Thickness(0),
                FontFamily = GetResource<string>("BoldFontFamily"),
                FontSize = 25
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Product.Name"));
            detailsStack.Children.Add(nameLabel);

            var availableLabel = new Label
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 16,
                TextColor = GetResource<Color>("TextSecondaryColor")
            };
            availableLabel.SetBinding(Label.TextProperty, new Binding("Product.AvailableQuantity"));
            detailsStack.Children.Add(availableLabel);

            var ratingRow = new FlexLayout
            {
                Margin = new Thickness(0, 5, 0, 10),
                AlignItems = FlexAlignItems.Center,
                Direction = FlexDirection.Row
            };

            var ratingLabel = new Label
            {
                FontFamily = GetResource<string>("BoldFontFamily"),
                FontSize = 16
            };
            ratingLabel.SetBinding(Label.TextProperty, new Binding("Product.Rating", stringFormat: "{0:F1}"));
            ratingRow.Children.Add(ratingLabel);

            var rating = new RatingEx
            {
                Margin = new Thickness(5, 0),
                TranslationY = Device.RuntimePlatform == Device.Android ? -2 : -1
            };
            rating.SetValue(RatingEx.ReadOnlyProperty, true);
            rating.SetBinding(RatingEx.ValueProperty, new Binding("Product.Rating"));
            ratingRow.Children.Add(rating);

            var reviewsButton = new SfEffectsView();
            reviewsButton.SetBinding(SfEffectsView.TouchUpCommandProperty, new Binding("ShowReviewsCommand"));

            var reviewsLabel = new Label
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 16,
                TextColor = GetResource<Color>("TextSecondaryColor")
            };
            reviewsLabel.SetBinding(Label.TextProperty, new Binding("Product.ReviewCount", stringFormat: "({0} reviews)"));
            reviewsButton.Content = reviewsLabel;
            ratingRow.Children.Add(reviewsButton);
            detailsStack.Children.Add(ratingRow);

            var descriptionLabel = new Label
            {
                FontSize = 16,
                Text = GetResource<string>("LoremIpsumLong"),
                TextColor = GetResource<Color>("TextSecondaryColor")
            };
            detailsStack.Children.Add(descriptionLabel);

            var quantityBorder = new SfBorder
            {
                Margin = new Thickness(0, 10),
                BorderWidth = 0,
                CornerRadius = new Thickness(5)
            };
            quantityBorder.SetValue(SfBorder.BackgroundColorProperty, Color.White);

            var quantityGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,50,50,50"),
                ColumnSpacing = 0,
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("50")
            };

            var quantityCaption = new Label
            {
                Padding = new Thickness(17, 0, 0, 0),
                FontFamily = GetResource<string>("MediumFontFamily"),
                Text = "Quantity",
                TextColor = GetResource<Color>("TextSecondaryColor"),
                VerticalOptions = LayoutOptions.Center
            };
            quantityGrid.Children.Add(quantityCaption);

            var decreaseButton = new SfEffectsView
            {
                HeightRequest = 50,
                TouchUpCommandParameter = -1
            };
            Grid.SetColumn(decreaseButton, 1);
            decreaseButton.SetBinding(SfEffectsView.TouchUpCommandProperty, new Binding("ChangeQuantityCommand"));
            decreaseButton.Content = new Image
            {
                HeightRequest = 2,
                HorizontalOptions = LayoutOptions.Center,
                Source = "minus.png",
                VerticalOptions = LayoutOptions.Center
            };
            quantityGrid.Children.Add(decreaseButton);

            var quantityValueBorder = new SfBorder
            {
                BorderColor = Color.FromHex("#EBEBEB"),
                BorderThickness = new Thickness(1, 0, 1, 0)
            };
            Grid.SetColumn(quantityValueBorder, 2);

            var quantityLabel = new Label
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center,
                TranslationY = Device.RuntimePlatform == Device.Android ? 3 : 0,
                VerticalOptions = LayoutOptions.Center
            };
            quantityLabel.SetBinding(Label.TextProperty, new Binding("Product.Quantity"));
            quantityValueBorder.Content = quantityLabel;
            quantityGrid.Children.Add(quantityValueBorder);

            var increaseButton = new SfEffectsView
            {
                HeightRequest = 50,
                TouchUpCommandParameter = 1
            };
            Grid.SetColumn(increaseButton, 3);
            increaseButton.SetBinding(SfEffectsView.TouchUpCommandProperty, new Binding("ChangeQuantityCommand"));
            increaseButton.Content = new Image
            {
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.Center,
                Source = "plus.png",
                VerticalOptions = LayoutOptions.Center
            };
            quantityGrid.Children.Add(increaseButton);

            quantityBorder.Content = quantityGrid;
            detailsStack.Children.Add(quantityBorder);

            var addToCartButton = new Button
            {
                Text = "Add To Cart"
            };
            addToCartButton.SetBinding(Button.CommandProperty, new Binding("AddToCartCommand"));
            addToCartButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Product.IsInCart", converter: GetResource<IValueConverter>("InvertedBoolConverter")));
            detailsStack.Children.Add(addToCartButton);

            detailsBorder.Content = detailsStack;
            scrollContent.Content = detailsBorder;
            scrollView.Content = scrollContent;
            mainGrid.Children.Add(scrollView);
            rootLayout.Children.Add(mainGrid);

            Content = rootLayout;
        }
    }
}
