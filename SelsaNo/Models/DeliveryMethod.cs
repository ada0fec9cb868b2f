namespace SelsaNo.Models
{
    public enum DeliveryMethod
    {
        Standard
    }
}
