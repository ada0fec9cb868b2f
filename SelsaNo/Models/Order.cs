using System;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.Models
{
    public class Order : ObservableObject
    {
        private bool _isExpanded;

        public int Id { get; set; }

        public DateTime DateCreated { get; set; } = DateTime.Now;

        public PaymentMethod PaymentMethod { get; set; }

        public DeliveryMethod DeliveryMethod { get; set; }

        public Address ShippingAddress { get; set; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }
    }
}
