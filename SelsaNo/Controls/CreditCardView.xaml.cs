using SelsaNo.Models;
using Xamarin.Forms;

namespace SelsaNo.Controls
{
    /// <summary>
    /// A credit card drawn as the card: its type, masked number, holder and expiry.
    /// </summary>
    public partial class CreditCardView : ContentView
    {
        public static readonly BindableProperty CardProperty = BindableProperty.Create(
            nameof(Card), typeof(CreditCard), typeof(CreditCardView));

        public CreditCardView()
        {
            InitializeComponent();
        }

        public CreditCard Card
        {
            get => (CreditCard)GetValue(CardProperty);
            set => SetValue(CardProperty, value);
        }
    }
}
