// Stand-in for Syncfusion.Buttons.XForms (Syncfusion.XForms.Buttons): SfSwitch and SfButton.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    // Shows "On" or "Off"; a tap (a TapGestureRecognizer, which a headless host can fire) toggles IsOn.
    public class SfSwitch : ContentView
    {
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool), typeof(SfSwitch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSwitch)b).label.Text = (bool)n ? "On" : "Off");

        readonly Label label = new Label { Text = "Off" };

        public SfSwitch()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsOn = !IsOn;
            GestureRecognizers.Add(tap);
            Content = label;
        }

        public bool IsOn { get => (bool)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
    }

    public class SfButton : Button
    {
    }
}
