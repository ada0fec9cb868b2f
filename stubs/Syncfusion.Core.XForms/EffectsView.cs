// Stand-in for Syncfusion.Core.XForms (Syncfusion.XForms.EffectsView): SfEffectsView, a touch surface around its content.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.EffectsView
{
    // A tap on the view (a TapGestureRecognizer, which a headless host can fire) raises TouchUp and runs TouchUpCommand.
    public class SfEffectsView : ContentView
    {
        public static readonly BindableProperty TouchUpCommandProperty = BindableProperty.Create(nameof(TouchUpCommand), typeof(ICommand), typeof(SfEffectsView));
        public static readonly BindableProperty TouchUpCommandParameterProperty = BindableProperty.Create(nameof(TouchUpCommandParameter), typeof(object), typeof(SfEffectsView));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfEffectsView), default(Thickness));
        /// <summary>
        /// RippleColor is only stored, since this stub draws no ripple at all; Syncfusion's
        /// SfEffectsView animates a ripple in this color when the view is touched.
        /// </summary>
        public static readonly BindableProperty RippleColorProperty = BindableProperty.Create(nameof(RippleColor), typeof(Color), typeof(SfEffectsView), Color.Default);

        public SfEffectsView()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                TouchUp?.Invoke(this, EventArgs.Empty);
                var command = TouchUpCommand;
                if (command != null && command.CanExecute(TouchUpCommandParameter))
                    command.Execute(TouchUpCommandParameter);
            };
            GestureRecognizers.Add(tap);
        }

        public event EventHandler TouchUp;

        public ICommand TouchUpCommand { get => (ICommand)GetValue(TouchUpCommandProperty); set => SetValue(TouchUpCommandProperty, value); }
        public object TouchUpCommandParameter { get => GetValue(TouchUpCommandParameterProperty); set => SetValue(TouchUpCommandParameterProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Color RippleColor { get => (Color)GetValue(RippleColorProperty); set => SetValue(RippleColorProperty, value); }
    }
}
