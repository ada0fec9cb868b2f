// Stand-in for Syncfusion.Core.XForms (Syncfusion.XForms.TextInputLayout): SfTextInputLayout, an input view with leading and trailing views.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType { Filled, Outlined, None }

    // Shows LeadingView, InputView and TrailingView in one row inside the container.
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty LeadingViewProperty = BindableProperty.Create(nameof(LeadingView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: Rebuild);
        public static readonly BindableProperty InputViewProperty = BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: Rebuild);
        public static readonly BindableProperty TrailingViewProperty = BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: Rebuild);
        /// <summary>
        /// ContainerType has no effect in this stub, whereas Syncfusion's SfTextInputLayout draws a
        /// filled or outlined box around the input according to it.
        /// </summary>
        public static readonly BindableProperty ContainerTypeProperty = BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);
        public static readonly BindableProperty ContainerBackgroundColorProperty = BindableProperty.Create(nameof(ContainerBackgroundColor), typeof(Color), typeof(SfTextInputLayout), Color.Default,
            propertyChanged: (b, o, n) => ((SfTextInputLayout)b).row.BackgroundColor = (Color)n);
        public static readonly BindableProperty InputViewPaddingProperty = BindableProperty.Create(nameof(InputViewPadding), typeof(Thickness), typeof(SfTextInputLayout), default(Thickness),
            propertyChanged: (b, o, n) => ((SfTextInputLayout)b).row.Padding = (Thickness)n);
        public static readonly BindableProperty ReserveSpaceForAssistiveLabelsProperty = BindableProperty.Create(nameof(ReserveSpaceForAssistiveLabels), typeof(bool), typeof(SfTextInputLayout), true);
        /// <summary>
        /// No password visibility button appears here whatever this holds, unlike the Syncfusion
        /// control, which adds one that shows or hides the password text.
        /// </summary>
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = BindableProperty.Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), typeof(SfTextInputLayout), false);

        readonly StackLayout row = new StackLayout { Orientation = StackOrientation.Horizontal };

        public SfTextInputLayout()
        {
            Content = row;
        }

        public View LeadingView { get => (View)GetValue(LeadingViewProperty); set => SetValue(LeadingViewProperty, value); }
        public View InputView { get => (View)GetValue(InputViewProperty); set => SetValue(InputViewProperty, value); }
        public View TrailingView { get => (View)GetValue(TrailingViewProperty); set => SetValue(TrailingViewProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public Color ContainerBackgroundColor { get => (Color)GetValue(ContainerBackgroundColorProperty); set => SetValue(ContainerBackgroundColorProperty, value); }
        public Thickness InputViewPadding { get => (Thickness)GetValue(InputViewPaddingProperty); set => SetValue(InputViewPaddingProperty, value); }
        public bool ReserveSpaceForAssistiveLabels { get => (bool)GetValue(ReserveSpaceForAssistiveLabelsProperty); set => SetValue(ReserveSpaceForAssistiveLabelsProperty, value); }
        public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }

        static void Rebuild(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (SfTextInputLayout)bindable;
            layout.row.Children.Clear();
            foreach (var view in new[] { layout.LeadingView, layout.InputView, layout.TrailingView })
                if (view != null)
                    layout.row.Children.Add(view);
            if (layout.InputView != null)
                layout.InputView.HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
