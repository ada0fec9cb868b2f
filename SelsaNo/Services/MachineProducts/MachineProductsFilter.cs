/*
 * Holds the search criteria for a machine's products as bindable properties that raise change
 * notifications through SetProperty. The products service reads these criteria to narrow a product
 * list, and Clone gives a separate copy that can be edited on its own.
 */
using System;
using Xamarin.CommunityToolkit.ObjectModel;
namespace SelsaNo.Services.MachineProducts
{
    public class MachineProductsFilter : ObservableObject
    {
        private string _name;
        private float? _minPrice;
        private float? _maxPrice;
        private float _rating;
        private bool _discount;
        private bool _freeShipping;
        private bool _sameDayDelivery;

        public string Name
        {
            get { return _name; }
            // Trimming here means the name filter and the search history only ever see trimmed
            // text, while a null value stays null.
            set { SetProperty(ref _name, value?.Trim()); }
        }

        /// <summary>
        /// Unlike the other properties, this one raises no change notification when it is set.
        /// </summary>
        public string Category { get; set; }

        public float? MinPrice
        {
            get { return _minPrice; }
            set { SetProperty(ref _minPrice, value); }
        }

        public float? MaxPrice
        {
            get { return _maxPrice; }
            set { SetProperty(ref _maxPrice, value); }
        }

        public float Rating
        {
            get { return _rating; }
            set { SetProperty(ref _rating, value); }
        }

        public bool Discount
        {
            get { return _discount; }
            set { SetProperty(ref _discount, value); }
        }

        public bool FreeShipping
        {
            get { return _freeShipping; }
            set { SetProperty(ref _freeShipping, value); }
        }

        public bool SameDayDelivery
        {
            get { return _sameDayDelivery; }
            set { SetProperty(ref _sameDayDelivery, value); }
        }

        /// <summary>
        /// MemberwiseClone copies every field value, so changing the copy's properties leaves this
        /// instance unchanged.
        /// </summary>
        public MachineProductsFilter Clone() => (MachineProductsFilter)this.MemberwiseClone();
    }
}
