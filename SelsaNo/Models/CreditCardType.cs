namespace SelsaNo.Models
{
    public enum CreditCardType
    {
        Mastercard,
        Visa
    }
}
