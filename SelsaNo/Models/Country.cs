namespace SelsaNo.Models
{
    public class Country
    {
        public string Name { get; set; }
    }
}
