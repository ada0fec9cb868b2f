using SelsaNo.Controls;
using SelsaNo.ViewModels;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.Pages
{
    public partial class MyCardsPage : Page
    {
        public MyCardsPage()
        {
            InitializeComponent();
        }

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
    }
}
