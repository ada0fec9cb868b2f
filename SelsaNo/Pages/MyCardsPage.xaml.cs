/*
 * Builds the card list page in code and gives it a CardsViewModel. InitializeComponent sets page
 * styles, an Add card toolbar command and a StateLayout that shows a spinner, the card list or a
 * No cards label by LoadState; the list builds each card row through CreateCardView. A row's
 * header shows brand, masked number, expiry and CVV, and its body edits the same card through
 * bindings, with a Make default row that calls the view model's command.
 */
using Acr.UserDialogs;
using SelsaNo.Controls;
using SelsaNo.Models;
using SelsaNo.Services;
using SelsaNo.ViewModels;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.TextInputLayout;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCardsPage : Page
    {
        public MyCardsPage()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so LoadState, CreditCards and AddCardCommand
            // bound there resolve against this CardsViewModel, which receives the page's
            // Navigation and the page itself.
            this.BindingContext = new CardsViewModel(Navigation, this);
        }

        /// <summary>
        /// Adds implicit styles for SfTextInputLayout, Entry and DatePickerEx plus the keyed Icon
        /// style; on Android, Entry and date picker text is shifted down 2 units. Rows built later
        /// look these up through GetResource, so they must be in place before the list renders.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "My Cards";
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
            Style = (Style)Application.Current.Resources["PageWithTitleBar"];

            var inputLayoutStyle = new Style(typeof(SfTextInputLayout));
            inputLayoutStyle.Setters.Add(new Setter { Property = SfTextInputLayout.InputViewPaddingProperty, Value = new Thickness(0d, 10d) });
            inputLayoutStyle.Setters.Add(new Setter { Property = SfTextInputLayout.ContainerTypeProperty, Value = ContainerType.Filled });
            inputLayoutStyle.Setters.Add(new Setter { Property = SfTextInputLayout.ContainerBackgroundColorProperty, Value = Application.Current.Resources["BackgroundSecondaryColor"] });
            inputLayoutStyle.Setters.Add(new Setter { Property = SfTextInputLayout.ReserveSpaceForAssistiveLabelsProperty, Value = false });
            Resources.Add(inputLayoutStyle);

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Application.Current.Resources["TextSecondaryColor"] });
            entryStyle.Setters.Add(new Setter { Property = VisualElement.TranslationYProperty, Value = Device.RuntimePlatform == Device.Android ? 2d : 0d });
            Resources.Add(entryStyle);

            var datePickerStyle = new Style(typeof(DatePickerEx));
            datePickerStyle.Setters.Add(new Setter { Property = DatePicker.TextColorProperty, Value = Application.Current.Resources["TextSecondaryColor"] });
            datePickerStyle.Setters.Add(new Setter { Property = VisualElement.TranslationYProperty, Value = Device.RuntimePlatform == Device.Android ? 2d : 0d });
            Resources.Add(datePickerStyle);

            var iconStyle = new Style(typeof(Image));
            iconStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d });
            iconStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 20d });
            iconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            iconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Resources.Add("Icon", iconStyle);

            var addCardItem = new ToolbarItem
            {
                Text = "Add card",
                IconImageSource = new FontImageSource
                {
                    FontFamily = (string)Application.Current.Resources["AppIcons"],
                    Glyph = "\uE92B",
                    Size = 20d,
                    Color = Color.Black
                }
            };
            addCardItem.SetBinding(MenuItem.CommandProperty, "AddCardCommand");
            ToolbarItems.Add(addCardItem);

            var layout = new StackLayout
            {
                Margin = new Thickness(-15d, 0d),
                BackgroundColor = (Color)Application.Current.Resources["BackgroundSecondaryColor"],
                Spacing = 0d
            };
            StateLayout.SetAnimateStateChanges(layout, false);
            layout.SetBinding(StateLayout.CurrentStateProperty, "LoadState");

            var loadingView = new StateView
            {
                HorizontalOptions = LayoutOptions.Center,
                StateKey = LayoutState.Loading,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = new ActivityIndicator
                {
                    IsRunning = true,
                    WidthRequest = 50d
                }
            };
            StateLayout.GetStateViews(layout).Add(loadingView);

            var cardsList = new SfListView
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                HeaderTemplate = new DataTemplate(LoadHeaderTemplate),
                ItemTemplate = new DataTemplate(LoadCardTemplate)
            };
            cardsList.SetBinding(SfListView.ItemsSourceProperty, "CreditCards");

            var successView = new StateView
            {
                StateKey = LayoutState.Success,
                Content = cardsList
            };
            StateLayout.GetStateViews(layout).Add(successView);

            var noCardsLabel = new Label
            {
                FontSize = 25d,
                Text = "No cards",
                TextColor = (Color)Application.Current.Resources["TextSecondaryColor"]
            };
            var emptyView = new StateView
            {
                HorizontalOptions = LayoutOptions.Center,
                StateKey = LayoutState.Empty,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = noCardsLabel
            };
            StateLayout.GetStateViews(layout).Add(emptyView);

            SetValue(ContentPage.ContentProperty, layout);
        }

        /// <summary>
        /// Header of the card list: a 15-unit blank strip above the first card.
        /// </summary>
        private object LoadHeaderTemplate()
        {
            return new BoxView { HeightRequest = 15d };
        }

        /// <summary>
        /// Factory the list's DataTemplate calls to create a card row.
        /// </summary>
        private object LoadCardTemplate() => CreateCardView();

        /// <summary>
        /// Turns the tapped card's arrow to -180 degrees once it has expanded and back to 0 once
        /// collapsed, cancelling any rotation in progress and using the Expander's animation length
        /// and easing.
        /// </summary>
        private void Expander_Tapped(object sender, EventArgs e)
        {
            Expander expander = (Expander)sender;
            // Found through the NameScope registered after the header is built in CreateCardView.
            View animatedView = expander.FindByName<View>("dropdownIcon");

            animatedView.CancelAnimations();
            animatedView.RotateTo(expander.IsExpanded ? -180 : 0, expander.AnimationLength, expander.AnimationEasing);
        }

        /// <summary>
        /// Page Resources first, then the application's indexer; unlike the address page's lookup
        /// there is no default(T) fallback, and a value of the wrong type makes the cast throw.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds one card row whose BindingContext is the card, read through Type, Number,
        /// ExpiryDate, Cvv, Owner, IsDefault and IsExpanded. Only the arrow handler is attached, so
        /// opening one card leaves the others as they are.
        /// </summary>
        private Xamarin.CommunityToolkit.UI.Views.Expander CreateCardView()
        {
            // One accent color shared by the DEFAULT badge text and the arrow.
            var accentColor = Color.FromHex("#E96710");

            var expander = new Xamarin.CommunityToolkit.UI.Views.Expander
            {
                Padding = new Thickness(15, 0, 15, 15)
            };
            // IsExpanded is bound to the card, so the card's value decides whether a newly built
            // row starts open.
            expander.SetBinding(Xamarin.CommunityToolkit.UI.Views.Expander.IsExpandedProperty, "IsExpanded");
            expander.Tapped += Expander_Tapped;

            // Header
            var header = new StackLayout
            {
                BackgroundColor = GetResource<Color>("BackgroundPrimaryColor")
            };

            var defaultLabel = new Label
            {
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(7, 2, 7, 0) : new Thickness(7, 2),
                BackgroundColor = Color.FromHex("#EBFFD7"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Default",
                TextColor = accentColor,
                TextTransform = TextTransform.Uppercase
            };
            defaultLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDefault");
            header.Children.Add(defaultLabel);

            // Columns: 70 for the card image, Auto and star for the text, 20 for the arrow; brand
            // and number span the two middle columns, expiry and CVV split them.
            var headerGrid = new Grid
            {
                Padding = new Thickness(15),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 70 },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 20 }
                },
                ColumnSpacing = 15,
                HeightRequest = 70,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 0
            };

            // Defaults to the Mastercard image; the trigger below swaps in visa.png while Type
            // equals CreditCardType.Visa, so any other type shows Mastercard.
            var cardImage = new Image
            {
                Margin = new Thickness(15),
                HorizontalOptions = LayoutOptions.Center,
                Source = "mastercard.png",
                VerticalOptions = LayoutOptions.Center
            };
            var visaImageTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("Type"),
                Value = CreditCardType.Visa
            };
            visaImageTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("visa.png") });
            cardImage.Triggers.Add(visaImageTrigger);

            // Height 70 with a corner radius of 35, half of it, makes the image backdrop round; it
            // spans all three rows.
            var cardBorder = new SfBorder
            {
                BackgroundColor = GetResource<Color>("BackgroundTertiaryColor"),
                BorderWidth = 0,
                CornerRadius = new Thickness(35),
                HeightRequest = 70,
                Content = cardImage
            };
            Grid.SetRowSpan(cardBorder, 3);
            headerGrid.Children.Add(cardBorder);

            var typeLabel = new Label
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 18,
                Text = "Mastercard"
            };
            // Same rule for the brand name: VISA for Visa cards, Mastercard for every other type.
            var visaTextTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Type"),
                Value = CreditCardType.Visa
            };
            visaTextTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "VISA" });
            typeLabel.Triggers.Add(visaTextTrigger);
            Grid.SetColumn(typeLabel, 1);
            Grid.SetColumnSpan(typeLabel, 2);
            headerGrid.Children.Add(typeLabel);

            // Negative vertical padding pulls the number closer to the brand above and the expiry
            // below.
            var numberLabel = new Label
            {
                Padding = new Thickness(0, -5, 0, -3),
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 16,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = GetResource<Color>("TextSecondaryColor")
            };
            // The number passes through the CreditCardNumberMaskConverter resource, so the header
            // shows that converter's output rather than the raw Number.
            numberLabel.SetBinding(Label.TextProperty, new Binding("Number", converter: GetResource<IValueConverter>("CreditCardNumberMaskConverter")));
            Grid.SetRow(numberLabel, 1);
            Grid.SetColumn(numberLabel, 1);
            Grid.SetColumnSpan(numberLabel, 2);
            headerGrid.Children.Add(numberLabel);

            var expiryValueSpan = new Span
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 12
            };
            // MM/yy shows a two-digit month, a slash and a two-digit year, the same format the
            // expiry picker in the form uses.
            expiryValueSpan.SetBinding(Span.TextProperty, new Binding("ExpiryDate", stringFormat: "{0:MM/yy}"));
            var expiryText = new FormattedString();
            expiryText.Spans.Add(new Span { FontSize = 12, Text = "Expiry: " });
            expiryText.Spans.Add(expiryValueSpan);
            var expiryLabel = new Label
            {
                MaxLines = 1,
                FormattedText = expiryText
            };
            Grid.SetRow(expiryLabel, 2);
            Grid.SetColumn(expiryLabel, 1);
            headerGrid.Children.Add(expiryLabel);

            var cvvValueSpan = new Span
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                FontSize = 12
            };
            // D3 left-pads an integer to three digits: 7 shows as 007 and 45 as 045.
            cvvValueSpan.SetBinding(Span.TextProperty, new Binding("Cvv", stringFormat: "{0:D3}"));
            var cvvText = new FormattedString();
            cvvText.Spans.Add(new Span { FontSize = 12, Text = "CVV: " });
            cvvText.Spans.Add(cvvValueSpan);
            var cvvLabel = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                MaxLines = 1,
                FormattedText = cvvText
            };
            // The CVV sits in the star column right after the expiry, with a 20-unit left margin
            // on top of the 15-unit column spacing.
            Grid.SetRow(cvvLabel, 2);
            Grid.SetColumn(cvvLabel, 2);
            headerGrid.Children.Add(cvvLabel);

            var dropdownIcon = new Image
            {
                StyleId = "dropdownIcon",
                HeightRequest = 20,
                Source = new FontImageSource
                {
                    Glyph = "\uE92A",
                    FontFamily = GetResource<string>("AppIcons"),
                    Color = accentColor
                },
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(dropdownIcon, 3);
            Grid.SetColumn(dropdownIcon, 3);
            headerGrid.Children.Add(dropdownIcon);

            header.Children.Add(headerGrid);

            // Each row gets its own NameScope so every row can register dropdownIcon once;
            // Expander_Tapped depends on this registration.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(expander, nameScope);
            nameScope.RegisterName("dropdownIcon", dropdownIcon);

            expander.Header = header;

            // Content
            var content = new StackLayout
            {
                BackgroundColor = GetResource<Color>("BackgroundPrimaryColor")
            };
            // A 1-unit BorderColor line separates the header from the form.
            content.Children.Add(new BoxView
            {
                HeightRequest = 1,
                Color = GetResource<Color>("BorderColor")
            });

            // Two equal columns and four 50-unit rows: name on the card, card number, expiry
            // beside CVV, then the default switch.
            var formGrid = new Grid
            {
                Padding = new Thickness(20),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 6,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = 50 }
                },
                RowSpacing = Device.RuntimePlatform == Device.Android ? 3 : 0
            };

            // Local helper for an input's leading icon, sized by the page's Icon style and tinted
            // with TextSecondaryColor.
            View CreateLeadingIcon(string glyph) => new ContentView
            {
                Content = new Image
                {
                    Style = GetResource<Style>("Icon"),
                    Source = new FontImageSource
                    {
                        FontFamily = GetResource<string>("AppIcons"),
                        Glyph = glyph,
                        Color = GetResource<Color>("TextSecondaryColor")
                    }
                }
            };

            var ownerEntry = new Entry { Placeholder = "Name on the card" };
            ownerEntry.SetBinding(Entry.TextProperty, "Owner");
            var ownerLayout = new SfTextInputLayout
            {
                LeadingView = CreateLeadingIcon("\uE90A"),
                InputView = ownerEntry
            };
            Grid.SetColumnSpan(ownerLayout, 2);
            formGrid.Children.Add(ownerLayout);

            var numberEntry = new Entry
            {
                Keyboard = Keyboard.Numeric,
                Placeholder = "Card number"
            };
            // The form edits the raw Number, not the masked text the header shows.
            numberEntry.SetBinding(Entry.TextProperty, "Number");
            var numberLayout = new SfTextInputLayout
            {
                LeadingView = CreateLeadingIcon("\uE91D"),
                InputView = numberEntry
            };
            Grid.SetRow(numberLayout, 1);
            Grid.SetColumnSpan(numberLayout, 2);
            formGrid.Children.Add(numberLayout);

            // MinimumDate is read when the row is built, so days before that one cannot be picked;
            // Format matches the header's MM/yy.
            var expiryPicker = new DatePickerEx
            {
                Format = "MM/yy",
                MinimumDate = DateTime.Today
            };
            expiryPicker.SetBinding(DatePickerEx.NullableDateProperty, "ExpiryDate");
            expiryPicker.SetValue(DatePickerEx.PlaceholderProperty, "Month / Year");
            var expiryLayout = new SfTextInputLayout
            {
                LeadingView = CreateLeadingIcon("\uE925"),
                InputView = expiryPicker
            };
            Grid.SetRow(expiryLayout, 2);
            formGrid.Children.Add(expiryLayout);

            var cvvBox = new SfNumericTextBox
            {
                Style = GetResource<Style>("CvvNumericTextBox"),
                TextColor = GetResource<Color>("TextSecondaryColor")
            };
            // Binds the same Cvv the header formats with D3; the box's look comes from the
            // CvvNumericTextBox resource.
            cvvBox.SetBinding(SfNumericTextBox.ValueProperty, "Cvv");
            var cvvLayout = new SfTextInputLayout
            {
                LeadingView = CreateLeadingIcon("\uE902"),
                InputView = cvvBox
            };
            Grid.SetRow(cvvLayout, 2);
            Grid.SetColumn(cvvLayout, 1);
            formGrid.Children.Add(cvvLayout);

            var makeDefaultLayout = new FlexLayout
            {
                AlignItems = FlexAlignItems.Center,
                Direction = FlexDirection.Row,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(makeDefaultLayout, 3);

            var makeDefaultTap = new TapGestureRecognizer();
            // The command lives on the page's view model, so the binding climbs to the nearest
            // ancestor whose BindingContext is a ViewModel; the dot parameter below hands it this
            // card.
            makeDefaultTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SetDefaultCardCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModel))));
            makeDefaultTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            makeDefaultLayout.GestureRecognizers.Add(makeDefaultTap);

            var defaultSwitch = new SwitchEx { InputTransparent = true };
            // InputTransparent passes touches to the row's tap, and the OneWay binding makes the
            // switch only mirror IsDefault after the command has changed it.
            defaultSwitch.SetBinding(Syncfusion.XForms.Buttons.SfSwitch.IsOnProperty, "IsDefault", BindingMode.OneWay);
            makeDefaultLayout.Children.Add(defaultSwitch);

            makeDefaultLayout.Children.Add(new Label
            {
                FontFamily = GetResource<string>("MediumFontFamily"),
                Text = "Make default"
            });
            formGrid.Children.Add(makeDefaultLayout);

            content.Children.Add(formGrid);
            expander.Content = content;

            return expander;
        }
    }
}
