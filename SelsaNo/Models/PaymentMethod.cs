namespace SelsaNo.Models
{
    public enum PaymentMethod
    {
        CreditCard,
        Paypal,
        ApplePay
    }
}
