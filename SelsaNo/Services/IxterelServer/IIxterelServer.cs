using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelsaNo.DataModels;

namespace SelsaNo.Services.IxterelServer
{
    /// <summary>
    /// The app's server: store codes, sign-in, machines and their products.
    /// </summary>
    public interface IIxterelServer
    {
        Task<string> GetMarketEndPointByStoreCodeAsync(string StoreCode);

        Task<string> OperatorLogin(string Email, string Password);

        Task<MarketUser> MarketUserLoginAsync(MarketUser marketUser);

        Task<List<Machine>> GetMachinesAsync();

        Task<List<MarketProduct>> GetMachineProductListAsync(Guid MachineId);

        /// <summary>
        /// The products of the machine whose id the store code saved under "MachineId".
        /// </summary>
        Task<List<MarketProduct>> GetMarketProductsAsync();
    }
}
