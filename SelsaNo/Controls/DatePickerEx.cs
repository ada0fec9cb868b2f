using System;
using Xamarin.Forms;

namespace SelsaNo.Controls
{
    /// <summary>
    /// A DatePicker whose date may be empty (NullableDate is null until a date is picked).
    /// </summary>
    public class DatePickerEx : DatePicker
    {
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(
            nameof(NullableDate), typeof(DateTime?), typeof(DatePickerEx), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (newValue is DateTime date)
                    ((DatePickerEx)bindable).Date = date;
            });

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
            nameof(Placeholder), typeof(string), typeof(DatePickerEx), null);

        public DatePickerEx()
        {
            DateSelected += (sender, e) => NullableDate = e.NewDate;
        }

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set => SetValue(NullableDateProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
    }
}
