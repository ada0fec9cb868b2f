/*
 * Lists the stored addresses and adds one made from form input.
 */
using System.Threading.Tasks;

namespace SelsaNo.Services.Address
{
    public interface IAddressService
    {
        Task<Models.Address[]> GetAddressesAsync();

        Task<Models.Address> AddAddressAsync(AddAddressInput input);
    }
}
