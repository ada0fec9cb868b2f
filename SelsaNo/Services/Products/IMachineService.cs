/*
 * Gets the machines, optionally narrowed by a filter, and the observable list of searched terms.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SelsaNo.Services.Products
{
    public interface IMachineService
    {
        Task<Models.Machine[]> GetMachinesAsync(MachineFilter filter = null);

        ObservableCollection<string> GetSearchHistory();
    }
}
