using System;
using SelsaNo.Models;

namespace SelsaNo.Services.Orders {
    /// <summary>
    /// Represents the data required to create a new order.
    /// </summary>
    public record CreateOrderInput {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateOrderInput"/> class.
        /// </summary>
        /// <param name="paymentMethod">Method used for payment.</param>
        /// <param name="shippingAddress">Order ship address.</param>
        /// <param name="creditCard">Credit card to be charged.</param>
        /// <param name="deliveryMethod">Shipping method.</param>
        public CreateOrderInput(PaymentMethod paymentMethod, Models.Address shippingAddress,
            CreditCard? creditCard = null, DeliveryMethod deliveryMethod = DeliveryMethod.Standard)
        {
            // A credit card is stored only when paymentMethod is PaymentMethod.CreditCard. For any
            // other method CreditCard stays null, even if a card was passed in.
            PaymentMethod = paymentMethod;
            ShippingAddress = shippingAddress;
            DeliveryMethod = deliveryMethod;

            if (paymentMethod == PaymentMethod.CreditCard) {
                // A credit card payment without a card is rejected here. This means an instance
                // paid by card always carries one.
                CreditCard = creditCard ?? throw new ArgumentNullException(
                    nameof(creditCard), $"Value cannot be null when {nameof(paymentMethod)} is " +
                    $"{nameof(PaymentMethod)}.{PaymentMethod.CreditCard}."
                );
            }
        }

        /// <summary>
        /// Gets the method used for payment.
        /// </summary>
        public PaymentMethod PaymentMethod { get; }

        /// <summary>
        /// Gets the order ship address.
        /// </summary>
        public Models.Address ShippingAddress { get; }

        /// <summary>
        /// Gets the credit card to be charged.
        /// </summary>
        public CreditCard? CreditCard { get; }

        /// <summary>
        /// Gets the shipping method.
        /// </summary>
        public DeliveryMethod DeliveryMethod { get; }
    }
}
