/*
 * Modal view model that collects an address and saves it through the address service while a
 * loading indicator shows. It then hands the saved address back as the modal result.
 */
using System;
using System.Threading.Tasks;
using SelsaNo.Models;
using SelsaNo.Resources;
using SelsaNo.Services.Address;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class AddAddressViewModel : ModalViewModel
    {
        private readonly IAddressService _addressService;

        public IAsyncCommand SaveCommand { get; }

        public AddAddressInput Address { get; } = new AddAddressInput();

        public AddAddressViewModel(IAddressService addressService)
        {
            _addressService = addressService;
            SaveCommand = new AsyncCommand(SaveAddressAsync);
        }

        async public Task SaveAddressAsync()
        {
            _modalService.ShowLoading(Resource.SavingAdress);
            var address = await _addressService.AddAddressAsync(Address);
            _modalService.HideLoading();
            // Completes the task returned by GetResultAsync with the address the service returned.
            SetResult(address);
        }
    }
}
