/*
 * Lists the customer's addresses and lets the customer add one or make one the default. Each start
 * reloads the list from the address service. Adding opens AddAddressModal and appends the address
 * it returns to the shown list.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Modals;
using SelsaNo.Models;
using SelsaNo.Services.Address;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class MyAddressViewModel : ViewModel
    {
        private readonly IAddressService _addressService;
        /// <summary>
        /// Starts at Loading so the first layout shows loading rather than empty.
        /// </summary>
        private LayoutState _loadState = LayoutState.Loading;

        public MyAddressViewModel(IAddressService addressService)
        {
            _addressService = addressService;

            AddAddressCommand = new AsyncCommand(AddAddressAsync);

            // Only the given address stays default.
            SetDefaultAddressCommand = new Command<Address>(address =>
            {
                foreach (var item in Addresses)
                {
                    item.IsDefault = item == address;
                }
            });
        }

        public ObservableCollection<Address> Addresses { get; private set; } = new ObservableCollection<Address>();

        public LayoutState LoadState
        {
            get => _loadState;
            private set => SetProperty(ref _loadState, value);
        }

        public ICommand AddAddressCommand { get; }
        public ICommand SetDefaultAddressCommand { get; }

        public override void OnStart()
        {
            base.OnStart();
            LoadAddressesAsync();
        }

        private async Task LoadAddressesAsync()
        {
            LoadState = LayoutState.Loading;

            // Each load replaces the old collection with a new one, so a reload never duplicates
            // entries.
            Addresses = new ObservableCollection<Address>(await _addressService.GetAddressesAsync());
            // The property's private setter raises no change, so without this the view stays bound
            // to the old collection.
            OnPropertyChanged(nameof(Addresses));

            // Empty selects the empty layout when the service has no addresses.
            LoadState = Addresses.Count > 0 ? LayoutState.Success : LayoutState.Empty;
        }

        /// <summary>
        /// The address saved in the modal is listed; closing it adds nothing.
        /// </summary>
        private async Task AddAddressAsync()
        {
            var address = (Address)await _modalService.PushAsync<AddAddressModal>();
            if (address != null)
            {
                Addresses.Add(address);
                // The list now holds at least one address, so Success is set without counting.
                LoadState = LayoutState.Success;
            }
        }
    }
}
