// Stand-in for Syncfusion.SfRating.XForms: SfRating, a row of stars showing Value, and SfRatingSettings.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
    public class SfRatingSettings : BindableObject
    {
        public Color RatedFill { get; set; } = Color.Default;
        public double RatedStrokeWidth { get; set; }
        public Color UnRatedFill { get; set; } = Color.Default;
        public double UnRatedStrokeWidth { get; set; }
    }

    // ItemCount stars, the first Value of them filled; unless ReadOnly, tapping star n sets Value to n.
    public class SfRating : ContentView
    {
        public static readonly BindableProperty ValueProperty = Create(nameof(Value), typeof(double), 0d, BindingMode.TwoWay);
        public static readonly BindableProperty ReadOnlyProperty = Create(nameof(ReadOnly), typeof(bool), false);
        public static readonly BindableProperty ItemCountProperty = Create(nameof(ItemCount), typeof(int), 5);
        public static readonly BindableProperty ItemSizeProperty = Create(nameof(ItemSize), typeof(double), 20d);
        public static readonly BindableProperty RatingSettingsProperty = Create(nameof(RatingSettings), typeof(SfRatingSettings), null);

        /// <summary>
        /// RatedStrokeWidth and UnRatedStrokeWidth are never read. The stars are text characters
        /// coloured by the two fills, while the real control draws star shapes with outlines of
        /// those widths.
        /// </summary>
        static BindableProperty Create(string name, Type type, object defaultValue, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, type, typeof(SfRating), defaultValue, mode, propertyChanged: (b, o, n) => ((SfRating)b).Update());

        readonly StackLayout stars = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };

        public SfRating()
        {
            Content = stars;
            Update();
        }

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public bool ReadOnly { get => (bool)GetValue(ReadOnlyProperty); set => SetValue(ReadOnlyProperty, value); }
        public int ItemCount { get => (int)GetValue(ItemCountProperty); set => SetValue(ItemCountProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public SfRatingSettings RatingSettings { get => (SfRatingSettings)GetValue(RatingSettingsProperty); set => SetValue(RatingSettingsProperty, value); }

        void Update()
        {
            stars.Children.Clear();
            for (var i = 1; i <= ItemCount; i++)
            {
                var rated = i <= Math.Round(Value);
                var star = new Label
                {
                    Text = rated ? "★" : "☆",
                    FontSize = ItemSize,
                    TextColor = (rated ? RatingSettings?.RatedFill : RatingSettings?.UnRatedFill) ?? Color.Default
                };
                if (!ReadOnly)
                {
                    var value = i;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => Value = value;
                    star.GestureRecognizers.Add(tap);
                }
                stars.Children.Add(star);
            }
        }
    }
}
