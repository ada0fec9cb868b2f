using Xamarin.Forms;

namespace SelsaNo.Effects
{
    /// <summary>
    /// Keeps an element clear of the device's unsafe edges: on the given sides the platform's
    /// inset is added to the element's Margin. This platform has no insets, so the element
    /// keeps the Margin it is given.
    /// </summary>
    public static class SafeAreaEffect
    {
        public static readonly BindableProperty SafeAreaProperty = BindableProperty.CreateAttached(
            "SafeArea", typeof(Sides), typeof(SafeAreaEffect), Sides.None);

        public static readonly BindableProperty MarginProperty = BindableProperty.CreateAttached(
            "Margin", typeof(Thickness), typeof(SafeAreaEffect), default(Thickness),
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (bindable is View view)
                    view.Margin = (Thickness)newValue;
            });

        public static Sides GetSafeArea(BindableObject bindable) => (Sides)bindable.GetValue(SafeAreaProperty);

        public static void SetSafeArea(BindableObject bindable, Sides value) => bindable.SetValue(SafeAreaProperty, value);

        public static Thickness GetMargin(BindableObject bindable) => (Thickness)bindable.GetValue(MarginProperty);

        public static void SetMargin(BindableObject bindable, Thickness value) => bindable.SetValue(MarginProperty, value);
    }
}
