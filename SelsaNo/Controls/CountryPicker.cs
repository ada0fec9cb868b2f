using System.Globalization;
using System.Linq;
using SelsaNo.Models;
using Xamarin.Forms;

namespace SelsaNo.Controls
{
    /// <summary>
    /// Picks a country from the regions the system knows; Country is the one picked.
    /// </summary>
    public class CountryPicker : Picker
    {
        public static readonly BindableProperty CountryProperty = BindableProperty.Create(
            nameof(Country), typeof(Country), typeof(CountryPicker), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CountryPicker)bindable).ShowCountry((Country)newValue));

        public CountryPicker()
        {
            Title = "Country";
            ItemDisplayBinding = new Binding(nameof(Models.Country.Name));
            ItemsSource = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(culture => new RegionInfo(culture.Name).EnglishName)
                .Distinct()
                .OrderBy(name => name)
                .Select(name => new Country { Name = name })
                .ToList();
            SelectedIndexChanged += (sender, e) => Country = SelectedItem as Country;
        }

        public Country Country
        {
            get => (Country)GetValue(CountryProperty);
            set => SetValue(CountryProperty, value);
        }

        private void ShowCountry(Country country)
        {
            var index = ItemsSource.Cast<Country>().ToList().FindIndex(item => item.Name == country?.Name);
            if (index >= 0 || country == null)
                SelectedIndex = index;
        }
    }
}
