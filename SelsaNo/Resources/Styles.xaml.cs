/*
 * Extends the styles dictionary so that pages using the PageWithTitleBar style are wrapped in a
 * control template built in code. The template stacks a title bar above a content presenter that
 * shows the page's own Content. The bar holds a back button bound to the view model's
 * GoBackCommand, the page Title centered, and one button per ToolbarItem from the second factory,
 * with FindResource supplying fonts and styles to both.
 */
using SelsaNo.Effects;
using SelsaNo.Icons;
using SelsaNo.ViewModels;
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Resources

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Must run before the next line, because the PageWithTitleBar style only exists once
            // the XAML is loaded. The setter holds a factory rather than a built tree, so each
            // templated page calls LoadPageTemplate and gets its own title bar.
            InitializeComponent();
            ((Style)this["PageWithTitleBar"]).Setters.Add(new Setter { Property = TemplatedPage.ControlTemplateProperty, Value = new ControlTemplate(LoadPageTemplate) });
        }

        private object LoadPageTemplate()
        {
            var pageLayout = new StackLayout { Spacing = 0 };
            pageLayout.SetValue(SafeAreaEffect.SafeAreaProperty, Sides.Bottom);

            // The background color is set on this outer view, while the top safe area goes on the
            // inner layout below and the bottom safe area on the whole stack.
            var titleBar = new ContentView();
            titleBar.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "TitleBarBackgroundColor");

            var titleLayout = new AbsoluteLayout { Padding = new Thickness(0, 0, 0, 10) };
            titleLayout.SetValue(SafeAreaEffect.SafeAreaProperty, Sides.Top);

            var backButton = new SfEffectsView();
            // X is an absolute 5 units from the left. Only Y is proportional, so 0.5 centers the
            // 50 by 50 button vertically in the bar.
            AbsoluteLayout.SetLayoutBounds(backButton, new Rectangle(5, 0.5, 50, 50));
            AbsoluteLayout.SetLayoutFlags(backButton, AbsoluteLayoutFlags.YProportional);
            backButton.SetValue(SfEffectsView.CornerRadiusProperty, new Thickness(25));
            // Finds the nearest ancestor whose BindingContext is a ViewModel, so the button
            // reaches the page's view model from inside the template.
            backButton.SetBinding(SfEffectsView.TouchUpCommandProperty,
                new Binding("GoBackCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModel))));

            var backIcon = new Image
            {
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = new FontImageSource
                {
                    FontFamily = (string)FindResource("AppIcons"),
                    Glyph = Icon.ARROW_LEFT_2,
                    Color = Color.Black
                }
            };
            backButton.Content = backIcon;
            titleLayout.Children.Add(backButton);

            var titleLabel = new Xamarin.Forms.Label
            {
                Style = (Style)FindResource("PageTitle"),
                TextColor = Color.Black,
                TranslationY = 1
            };
            // Both coordinates are proportional at 0.5 with auto size, so the title is centered
            // across the whole bar whatever the widths of the back button and toolbar.
            AbsoluteLayout.SetLayoutBounds(titleLabel, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(titleLabel, AbsoluteLayoutFlags.PositionProportional);
            titleLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("Title", source: RelativeBindingSource.TemplatedParent));
            titleLayout.Children.Add(titleLabel);

            var toolbar = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = -10
            };
            // Only X is proportional, so 1 pins the toolbar to the right edge. Y stays an absolute
            // 0.5, and the height matches the 50-unit back button.
            AbsoluteLayout.SetLayoutBounds(toolbar, new Rectangle(1, 0.5, AbsoluteLayout.AutoSize, 50));
            AbsoluteLayout.SetLayoutFlags(toolbar, AbsoluteLayoutFlags.XProportional);
            // Builds one button per ToolbarItem and follows later additions, since ToolbarItems
            // raises collection change events. Page's constructor gives added items the view model
            // as BindingContext, which their Command bindings rely on.
            toolbar.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ToolbarItems", source: RelativeBindingSource.TemplatedParent));
            BindableLayout.SetItemTemplate(toolbar, new DataTemplate(LoadToolbarItemTemplate));
            titleLayout.Children.Add(toolbar);

            titleBar.Content = titleLayout;
            pageLayout.Children.Add(titleBar);

            var contentPresenter = new ContentPresenter
            {
                Padding = new Thickness(15, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentPresenter.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding("BackgroundColor", source: RelativeBindingSource.TemplatedParent));
            contentPresenter.SetBinding(ContentPresenter.ContentProperty, new Binding("Content", source: RelativeBindingSource.TemplatedParent));
            pageLayout.Children.Add(contentPresenter);

            return pageLayout;
        }

        private object LoadToolbarItemTemplate()
        {
            // One toolbar item: its icon, running its command when tapped.
            var itemButton = new SfEffectsView
            {
                Padding = new Thickness(10),
                CornerRadius = new Thickness(25),
                VerticalOptions = LayoutOptions.Center
            };
            // These paths resolve against the ToolbarItem, which BindableLayout makes each
            // generated button's BindingContext.
            itemButton.SetBinding(SfEffectsView.TouchUpCommandProperty, "Command");
            itemButton.SetBinding(SfEffectsView.TouchUpCommandParameterProperty, "CommandParameter");

            var itemIcon = new Image { HeightRequest = 20, WidthRequest = 20 };
            itemIcon.SetBinding(Image.SourceProperty, "IconImageSource");
            itemButton.Content = itemIcon;

            return itemButton;
        }

        private object FindResource(string key)
        {
            // Entries in this dictionary take precedence. Otherwise the application's resources
            // are searched, and a miss returns null, which the callers' casts pass on as null.
            if (TryGetValue(key, out var value))
                return value;
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
