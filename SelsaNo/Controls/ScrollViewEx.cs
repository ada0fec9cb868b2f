using Xamarin.Forms;

namespace SelsaNo.Controls
{
    /// <summary>
    /// A ScrollView whose user scrolling and bounce can be turned off; code can still scroll it.
    /// </summary>
    public class ScrollViewEx : ScrollView
    {
        public static readonly BindableProperty IsScrollEnabledProperty = BindableProperty.Create(
            nameof(IsScrollEnabled), typeof(bool), typeof(ScrollViewEx), true);

        public static readonly BindableProperty IsBounceEnabledProperty = BindableProperty.Create(
            nameof(IsBounceEnabled), typeof(bool), typeof(ScrollViewEx), true);

        public bool IsScrollEnabled
        {
            get => (bool)GetValue(IsScrollEnabledProperty);
            set => SetValue(IsScrollEnabledProperty, value);
        }

        public bool IsBounceEnabled
        {
            get => (bool)GetValue(IsBounceEnabledProperty);
            set => SetValue(IsBounceEnabledProperty, value);
        }
    }
}
