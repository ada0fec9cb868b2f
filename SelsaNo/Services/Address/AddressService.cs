/*
 * Stores addresses in a list owned by this instance. AddAddressAsync copies the input's fields
 * into a new address and appends it. GetAddressesAsync returns an array copy of that list. Both
 * finish at once through Task.FromResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelsaNo.Services.Address
{
    /// <summary>
    /// Keeps the addresses in memory for the life of this instance.
    /// </summary>
    public class AddressService : IAddressService
    {
        private readonly List<Models.Address> _addresses = new List<Models.Address>();

        public Task<Models.Address[]> GetAddressesAsync()
        {
            return Task.FromResult(_addresses.ToArray());
        }

        public Task<Models.Address> AddAddressAsync(AddAddressInput input)
        {
            var address = new Models.Address
            {
                Name = input.Name,
                Value = input.Value,
                City = input.City,
                ZipCode = input.ZipCode,
                Country = input.Country,
                PhoneNumber = input.PhoneNumber
            };
            // Nothing is checked for duplicates, so the same input added twice is listed twice, in
            // the order added.
            _addresses.Add(address);

            return Task.FromResult(address);
        }
    }
}
