/*
 * Builds each address row in code and handles its taps. A row is an Expander whose header
 * summarises its Address and whose body edits that same Address through bindings. A tap first
 * turns the row's arrow, then collapses the other addresses once this one opens. Resource lookups
 * try the page dictionary before the application's.
 */
using System;
using System.Linq;
using SelsaNo.Controls;
using SelsaNo.Models;
using SelsaNo.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SelsaNo.Pages
{
    public partial class MyAddressPage : Page
    {
        public MyAddressPage()
        {
            // InitializeComponent, in the layout half of this class, must run first: it fills
            // Resources with the implicit Entry and SfTextInputLayout styles and the keyed Icon
            // style that rows built later look up.
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the Expander has already changed IsExpanded, and turns that row's arrow to
        /// match the new state.
        /// </summary>
        private void Expander_Tapped(object sender, EventArgs e)
        {
            Expander expander = (Expander)sender;
            // The arrow is found through the NameScope each row gets in CreateAddressTemplateView;
            // that scope and its registration are what make this lookup work.
            View animatedView = expander.FindByName<View>("dropdownIcon");

            animatedView.CancelAnimations();
            // An expanded row points the arrow at -180 degrees, a collapsed one back at 0, using
            // the Expander's own animation length and easing so both finish together; cancelling
            // first lets a quick second tap turn back from wherever the arrow is.
            animatedView.RotateTo(expander.IsExpanded ? -180 : 0, expander.AnimationLength, expander.AnimationEasing);
        }

        /// <summary>
        /// Each of these static properties builds a fresh Binding on every read, so no instance is
        /// shared between targets; nameof keeps the paths in step with MyAddressViewModel.
        /// </summary>
        internal static Binding AddAddressCommandBinding =>
            new Binding(nameof(MyAddressViewModel.AddAddressCommand));

        internal static Binding LoadStateBinding =>
            new Binding(nameof(MyAddressViewModel.LoadState));

        internal static Binding ViewModelBinding =>
            new Binding(".");

        /// <summary>
        /// The list header: a 15-unit blank strip above the first address.
        /// </summary>
        internal static DataTemplate SpacerTemplate =>
            new DataTemplate(() => new BoxView { HeightRequest = 15d });

        /// <summary>
        /// Tries the page's Resources, then the application's, and returns default(T) when neither
        /// has the key, such as null for a string or Style; a value of another type makes the cast
        /// throw.
        /// </summary>
        private T GetAddressResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                return (T)appValue;
            return default(T);
        }

        /// <summary>
        /// Builds the view for one list item; the row's BindingContext is the Address it shows,
        /// which the plain paths below read and write.
        /// </summary>
        private View CreateAddressTemplateView()
        {
            var expander = new Expander
            {
                Padding = new Thickness(15, 0, 15, 15)
            };
            // Each row gets its own NameScope, so every row can register dropdownIcon once without
            // clashing, and Expander_Tapped finds only the tapped row's arrow.
            var nameScope = new NameScope();
            NameScope.SetNameScope(expander, nameScope);
            expander.SetBinding(Expander.IsExpandedProperty, "IsExpanded");
            // Handlers run in the order added: the arrow turns first, then OnAddressItemTapped
            // gets a null Parameter and falls back to the sender's BindingContext.
            expander.Tapped += Expander_Tapped;
            expander.Tapped += (sender, e) => OnAddressItemTapped(sender, new TappedEventArgs(null));

            // Header
            var header = new StackLayout
            {
                BackgroundColor = GetAddressResource<Color>("BackgroundPrimaryColor")
            };

            var defaultLabel = new Label
            {
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(7, 2, 7, 0) : new Thickness(7, 2),
                BackgroundColor = Color.FromHex("#F8BC8B"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Default",
                TextColor = GetAddressResource<Color>("PrimaryLightColor"),
                TextTransform = TextTransform.Uppercase
            };
            // The DEFAULT badge shows only while the bound Address has IsDefault set.
            defaultLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDefault");
            header.Children.Add(defaultLabel);

            // Columns: 85 for the avatar, the rest for text, 20 for the arrow. Rows add up to
            // 25+20+20+20 = 85 with no spacing, so the avatar spanning all four rows fills an 85
            // by 85 cell, and its corner radius of 50 rounds it fully.
            var headerGrid = new Grid
            {
                Padding = new Thickness(15),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("85,*,20"),
                ColumnSpacing = 15,
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("25,20,20,20"),
                RowSpacing = 0
            };

            var avatarBorder = new SfBorder
            {
                BackgroundColor = GetAddressResource<Color>("BackgroundTertiaryColor"),
                BorderWidth = 0,
                CornerRadius = new Thickness(50),
                Content = new Image
                {
                    Margin = new Thickness(15),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Source = new FontImageSource
                    {
                        Glyph = "\uE918",
                        FontFamily = GetAddressResource<string>("AppIcons"),
                        Color = GetAddressResource<Color>("PrimaryDarkColor")
                    }
                }
            };
            Grid.SetRowSpan(avatarBorder, 4);
            headerGrid.Children.Add(avatarBorder);

            var nameLabel = new Label
            {
                FontFamily = GetAddressResource<string>("MediumFontFamily"),
                FontSize = 18,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            headerGrid.Children.Add(nameLabel);

            var valueLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = GetAddressResource<Color>("TextSecondaryColor")
            };
            Grid.SetRow(valueLabel, 1);
            Grid.SetColumn(valueLabel, 1);
            valueLabel.SetBinding(Label.TextProperty, "Value");
            headerGrid.Children.Add(valueLabel);

            var cityLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = GetAddressResource<Color>("TextSecondaryColor")
            };
            Grid.SetRow(cityLabel, 2);
            Grid.SetColumn(cityLabel, 1);
            // Joins three fields into one line: City Lyon, Country.Name France and ZipCode 69001
            // show as Lyon, France 69001.
            var cityBinding = new MultiBinding { StringFormat = "{0}, {1} {2}" };
            cityBinding.Bindings.Add(new Binding("City"));
            cityBinding.Bindings.Add(new Binding("Country.Name"));
            cityBinding.Bindings.Add(new Binding("ZipCode"));
            cityLabel.SetBinding(Label.TextProperty, cityBinding);
            headerGrid.Children.Add(cityLabel);

            var phoneLabel = new Label
            {
                FontFamily = GetAddressResource<string>("MediumFontFamily"),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };
            Grid.SetRow(phoneLabel, 3);
            Grid.SetColumn(phoneLabel, 1);
            phoneLabel.SetBinding(Label.TextProperty, "PhoneNumber");
            headerGrid.Children.Add(phoneLabel);

            // Expander_Tapped finds the arrow through the RegisterName call below, which puts it
            // into this row's NameScope.
            var dropdownIcon = new Image
            {
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "dropdownIcon",
                Source = new FontImageSource
                {
                    Glyph = "\uE92A",
                    FontFamily = GetAddressResource<string>("AppIcons"),
                    Color = Color.FromHex("#E96710")
                }
            };
            ((INameScope)nameScope).RegisterName("dropdownIcon", dropdownIcon);
            Grid.SetRowSpan(dropdownIcon, 4);
            Grid.SetColumn(dropdownIcon, 2);
            headerGrid.Children.Add(dropdownIcon);

            header.Children.Add(headerGrid);
            expander.Header = header;

            // Content
            var content = new StackLayout
            {
                BackgroundColor = GetAddressResource<Color>("BackgroundPrimaryColor")
            };
            content.Children.Add(new BoxView
            {
                HeightRequest = 1,
                Color = GetAddressResource<Color>("BorderColor")
            });

            // Two equal columns and six 50-unit rows: name, address, city beside zip code,
            // country, phone, then the default switch.
            var editGrid = new Grid
            {
                Padding = new Thickness(20),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*"),
                ColumnSpacing = 6,
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("50,50,50,50,50,50"),
                RowSpacing = Device.RuntimePlatform == Device.Android ? 3 : 0
            };

            var nameInput = CreateAddressInput("\uE90A", "Name", "Name");
            Grid.SetColumnSpan(nameInput, 2);
            editGrid.Children.Add(nameInput);

            var addressInput = CreateAddressInput("\uE918", "Address", "Value");
            Grid.SetRow(addressInput, 1);
            Grid.SetColumnSpan(addressInput, 2);
            editGrid.Children.Add(addressInput);

            var cityInput = CreateAddressInput("\uE921", "City", "City");
            Grid.SetRow(cityInput, 2);
            editGrid.Children.Add(cityInput);

            var zipInput = CreateAddressInput("\uE922", "Zip Code", "ZipCode");
            var zipEntry = (Entry)zipInput.InputView;
            zipEntry.Keyboard = Keyboard.Numeric;
            // Numeric only selects the on-screen keyboard; MaxLength is what caps the zip code at
            // five characters.
            zipEntry.MaxLength = 5;
            Grid.SetRow(zipInput, 2);
            Grid.SetColumn(zipInput, 1);
            editGrid.Children.Add(zipInput);

            var countryPicker = new CountryPicker
            {
                Margin = new Thickness(0, 0, 0, 3),
                BackgroundColor = GetAddressResource<Color>("BackgroundSecondaryColor"),
                TextColor = GetAddressResource<Color>("TextSecondaryColor")
            };
            Grid.SetRow(countryPicker, 3);
            Grid.SetColumnSpan(countryPicker, 2);
            countryPicker.SetBinding(CountryPicker.CountryProperty, "Country");
            editGrid.Children.Add(countryPicker);

            var phoneInput = CreateAddressInput("\uE904", "Phone number", "PhoneNumber");
            ((Entry)phoneInput.InputView).Keyboard = Keyboard.Telephone;
            Grid.SetRow(phoneInput, 4);
            Grid.SetColumnSpan(phoneInput, 2);
            editGrid.Children.Add(phoneInput);

            var defaultLayout = new FlexLayout
            {
                AlignItems = FlexAlignItems.Center,
                Direction = FlexDirection.Row,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The tap is received by this FlexLayout, not by the switch inside it.
            Grid.SetRow(defaultLayout, 5);

            var setDefaultTap = new TapGestureRecognizer();
            // The command lives on the page's view model, not on the Address, so the binding
            // climbs to the nearest ancestor whose BindingContext is a ViewModel.
            setDefaultTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SetDefaultAddressCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModel))));
            // The dot path passes the tapped Address itself as the command parameter.
            setDefaultTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            defaultLayout.GestureRecognizers.Add(setDefaultTap);

            var defaultSwitch = new SwitchEx
            {
                InputTransparent = true
            };
            // InputTransparent sends touches through to the layout's tap, and the OneWay binding
            // makes the switch follow IsDefault instead of flipping on its own.
            defaultSwitch.SetBinding(SfSwitch.IsOnProperty, "IsDefault", BindingMode.OneWay);
            defaultLayout.Children.Add(defaultSwitch);

            defaultLayout.Children.Add(new Label
            {
                FontFamily = GetAddressResource<string>("MediumFontFamily"),
                Text = "Make default"
            });
            editGrid.Children.Add(defaultLayout);

            content.Children.Add(editGrid);
            expander.Content = content;

            return expander;
        }

        /// <summary>
        /// Wraps one Entry in an SfTextInputLayout with a leading icon; both take their look from
        /// the implicit styles in the page's Resources, and the Icon style sizes the image to 20 by
        /// 20.
        /// </summary>
        private SfTextInputLayout CreateAddressInput(string glyph, string placeholder, string path)
        {
            var input = new SfTextInputLayout
            {
                LeadingView = new ContentView
                {
                    Content = new Image
                    {
                        Style = GetAddressResource<Style>("Icon"),
                        Source = new FontImageSource
                        {
                            FontFamily = GetAddressResource<string>("AppIcons"),
                            Glyph = glyph,
                            Color = GetAddressResource<Color>("TextSecondaryColor")
                        }
                    }
                }
            };
            var entry = new Entry
            {
                Placeholder = placeholder
            };
            // The Entry's Text binds to the given path on the row's Address, so typed text is
            // stored on that property.
            entry.SetBinding(Entry.TextProperty, path);
            input.InputView = entry;
            return input;
        }

        /// <summary>
        /// Opening one address closes the rest. With A open, tapping B leaves B.IsExpanded true and
        /// the loop sets A's to false; closing a row changes no other row.
        /// </summary>
        void OnAddressItemTapped(object sender, TappedEventArgs e)
        {
            // The Tapped handler in CreateAddressTemplateView passes a null Parameter, so the
            // Address comes from the sender's BindingContext; a context of another type gives null
            // and the handler returns.
            var address = e.Parameter != null
                ? e.Parameter as Address
                : (sender as View)?.BindingContext as Address;
            if (address == null) return;

            // The expander has already toggled the address it shows.
            if (address.IsExpanded)
            {
                // ViewModel is cast to MyAddressViewModel, so the page must be wired to that view
                // model; the Where keeps the tapped Address out of the loop.
                foreach (var item in ((MyAddressViewModel)ViewModel).Addresses.Where(other => other != address))
                    item.IsExpanded = false;
            }
        }
    }
}
