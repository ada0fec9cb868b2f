/*
 * Popup page built entirely in code. It shows an icon and the fixed label "Product Update" inside
 * a rounded, semi-transparent dark frame centered on screen.
 */
using Rg.Plugins.Popup.Pages;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    class AlertPay : PopupPage
    {
        public AlertPay(string iconSource)
        {
            // Tapping outside the popup does not dismiss it, so it closes only when code pops it.
            CloseWhenBackgroundIsClicked = false;
            // The 50-unit side margins plus 20 padding keep the frame narrower than the screen.
            StackLayout background = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(20),
                Spacing = 10,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(50, 0, 50, 0)
            };

            // Alpha 0xC8 (200 of 255) makes the dark grey frame about 78% opaque.
            var backdropFrame = new Frame
            {
                BackgroundColor = Color.FromRgba(0x33, 0x33, 0x33, 0xC8),
                Padding = 20,
                CornerRadius = 15,
            };
            var contentLayout = new StackLayout { Spacing = 10, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
            var logo = new Image { Source = iconSource, HeightRequest = 50, WidthRequest = 50, Aspect = Aspect.AspectFit };
            var lblText = new Label { Text = "Product Update", TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center };

            contentLayout.Children.Add(logo);
            contentLayout.Children.Add(lblText);
            backdropFrame.Content = contentLayout;
            background.Children.Add(backdropFrame);

            Content = background;
        }
    }
}
