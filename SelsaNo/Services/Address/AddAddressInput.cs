namespace SelsaNo.Services.Address
{
    /// <summary>
    /// The fields of a new address, as the add-address form fills them.
    /// </summary>
    public class AddAddressInput
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public string City { get; set; }

        public string ZipCode { get; set; }

        public Models.Country Country { get; set; }

        public string PhoneNumber { get; set; }
    }
}
