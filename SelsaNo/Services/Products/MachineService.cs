using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SelsaNo.Services.IxterelServer;
using Xamarin.Forms;

namespace SelsaNo.Services.Products
{
    /// <summary>
    /// Provides functionallity to perform operations related to products.
    /// </summary>
    public class MachineService : IMachineService
    {
        private static readonly Models.Machine[] _machines = {
        };

        private readonly IIxterelServer _ixterelServerService;
        private readonly ObservableCollection<string> _searchHistory;    

        /// <summary>
        /// Initializes a new instance of the <see cref="MachineService"/> class.
        /// </summary>
        public MachineService()
        {
            // The server client is resolved once, here, so IIxterelServer must be registered with
            // ServiceProvider before this constructor runs.
            _ixterelServerService = ServiceProvider.GetService<IIxterelServer>();
            // History starts empty for each instance. GetSearchHistory hands out this same
            // collection, so changes made by any caller are seen by all.
            _searchHistory = new ObservableCollection<string>();
        }

        /// <summary>
        /// Gets the search history.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<string> GetSearchHistory()
        {
            return _searchHistory;
        }

        public async Task<Models.Machine[]> GetMachinesAsync(MachineFilter? filter = null)
        {

            //Machine List From Server
            var IxterelMachineList = await _ixterelServerService.GetMachinesAsync();
            List<Models.Machine> MachineList = new List<Models.Machine>();
            foreach (var Machine in IxterelMachineList)
            {
                // Every machine is given Status "Online" and the same fixed color, whatever the
                // server returns. Name takes the server's CustomId. An empty server list yields an
                // empty array.
                MachineList.Add(new Models.Machine
                {
                    Id = Machine.Id,
                    Name = Machine.CustomId,
                    Status = "Online",
                    Color = Color.FromHex("#D2FFD0")

                });
            }


            return MachineList.ToArray();


        }
    }
}
