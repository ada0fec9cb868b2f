using System;

namespace SelsaNo.DataModels
{
    /// <summary>
    /// A machine's product as the server sends and receives it.
    /// </summary>
    public class MarketProduct
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public double Price { get; set; }

        /// <summary>
        /// One or more barcodes separated by spaces.
        /// </summary>
        public string Barcode { get; set; }

        public int MinimumQuantity { get; set; }

        public int MaximumQuantity { get; set; }

        public int Quantity { get; set; }

        public Guid MachineId { get; set; }

        public string ImageURL { get; set; }

        /// <summary>
        /// The product's category.
        /// </summary>
        public string Status { get; set; }
    }
}
