/*
 * Immutable input for creating a transaction, holding the amount, the payment method and, for card
 * payments, the card.
 */
using SelsaNo.Models;
using System;

namespace SelsaNo.Services.Transactions
{
    public record CreateTransactionInput
    {
        public CreateTransactionInput(float amount, PaymentMethod paymentMethod, CreditCard creditCard = null)
        {
            Amount = amount;
            PaymentMethod = paymentMethod;

            // Only the CreditCard method requires and keeps a card; for any other method a passed
            // card is dropped and CreditCard stays null.
            if (paymentMethod == PaymentMethod.CreditCard)
            {
                if (creditCard == null)
                {
                    throw new ArgumentNullException(nameof(creditCard), "Value cannot be null when paymentMethod is PaymentMethod.CreditCard.");
                }

                CreditCard = creditCard;
            }
        }

        public PaymentMethod PaymentMethod { get; }

        public CreditCard CreditCard { get; }

        public float Amount { get; }
    }
}
