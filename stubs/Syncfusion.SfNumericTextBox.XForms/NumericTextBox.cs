// Stand-in for Syncfusion.SfNumericTextBox.XForms: SfNumericTextBox, an Entry whose number is Value.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    // Typing a number into the inner Entry sets Value (kept within Minimum..Maximum, rounded to
    // MaximumNumberDecimalDigits); setting Value shows it in the Entry.
    public class SfNumericTextBox : ContentView
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfNumericTextBox)b).ShowValue());
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfNumericTextBox), double.MinValue);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfNumericTextBox), double.MaxValue);
        public static readonly BindableProperty MaximumNumberDecimalDigitsProperty = BindableProperty.Create(nameof(MaximumNumberDecimalDigits), typeof(int), typeof(SfNumericTextBox), 2);
        public static readonly BindableProperty WatermarkProperty = BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfNumericTextBox), null,
            propertyChanged: (b, o, n) => ((SfNumericTextBox)b).entry.Placeholder = (string)n);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfNumericTextBox), Color.Default,
            propertyChanged: (b, o, n) => ((SfNumericTextBox)b).entry.TextColor = (Color)n);
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(SfNumericTextBox), ReturnType.Default,
            propertyChanged: (b, o, n) => ((SfNumericTextBox)b).entry.ReturnType = (ReturnType)n);

        readonly Entry entry = new Entry { Keyboard = Keyboard.Numeric };

        public SfNumericTextBox()
        {
            entry.TextChanged += (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                    Value = null;
                else if (double.TryParse(e.NewTextValue, NumberStyles.Float, CultureInfo.CurrentCulture, out var number))
                    Value = Math.Round(Math.Min(Maximum, Math.Max(Minimum, number)), MaximumNumberDecimalDigits);
            };
            Content = entry;
        }

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public int MaximumNumberDecimalDigits { get => (int)GetValue(MaximumNumberDecimalDigitsProperty); set => SetValue(MaximumNumberDecimalDigitsProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }

        // The Entry keeps what was typed while it already means Value ("1." while typing "1.5").
        void ShowValue()
        {
            double? shown = double.TryParse(entry.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var n) ? n : (double?)null;
            double? value = Value == null ? (double?)null : Convert.ToDouble(Value, CultureInfo.InvariantCulture);
            if (shown != value)
                entry.Text = value?.ToString(CultureInfo.CurrentCulture);
        }
    }
}
