/*
 * Gets a machine's products by its id, optionally filtered, and the observable list of searched
 * terms.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SelsaNo.Services.MachineProducts
{
    public interface IMachineProductsService
    {
        Task<Models.Product[]> GetMachineProductAsync(Guid MachineId, MachineProductsFilter filter = null);

        ObservableCollection<string> GetSearchHistory();
    }
}
