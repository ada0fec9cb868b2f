using System;

namespace SelsaNo.Models
{
    public class Transaction
    {
        public int Id { get; set; }

        public float Amount { get; set; }

        public PaymentMethod PaymentMethod { get; set; }

        /// <summary>
        /// Null when the payment was not made by card.
        /// </summary>
        public CreditCardType? CreditCardType { get; set; }

        public DateTime DateCreated { get; set; } = DateTime.Now;
    }
}
