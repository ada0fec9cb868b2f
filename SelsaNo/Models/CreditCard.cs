using System;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.Models
{
    /// <summary>
    /// A customer's credit card. Its fields are edited in place from the cards list.
    /// </summary>
    public class CreditCard : ObservableObject
    {
        private string _owner;
        private string _number;
        private DateTime? _expiryDate;
        private int _cvv;
        private bool _isDefault;
        private bool _isExpanded;

        public string Owner
        {
            get => _owner;
            set => SetProperty(ref _owner, value);
        }

        public string Number
        {
            get => _number;
            set => SetProperty(ref _number, value, onChanged: () => OnPropertyChanged(nameof(Type)));
        }

        /// <summary>
        /// Visa numbers start with 4; every other number is taken as Mastercard.
        /// </summary>
        public CreditCardType Type => Number?.StartsWith("4") == true ? CreditCardType.Visa : CreditCardType.Mastercard;

        public DateTime? ExpiryDate
        {
            get => _expiryDate;
            set => SetProperty(ref _expiryDate, value);
        }

        public int Cvv
        {
            get => _cvv;
            set => SetProperty(ref _cvv, value);
        }

        public bool IsDefault
        {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }
    }
}
