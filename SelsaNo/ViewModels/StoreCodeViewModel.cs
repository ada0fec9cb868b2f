/*
 * Lets a user enter a store code and turns it into stored settings. StoreCodeCommand runs
 * StoreCode, which asks the Ixterel server for the code's endpoint. It saves the store code,
 * suffix and machine id in Application.Current.Properties, persists them, then navigates to
 * MainPage.
 */
using Acr.UserDialogs;
using SelsaNo.Services.IxterelServer;
using SelsaNo.Services.Navigation;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class StoreCodeViewModel : ViewModel
    {
        private readonly IIxterelServer _ixterelServerService;

        private string _inputStoreCode;

        public StoreCodeViewModel(IIxterelServer IxterelServerService)
        {
            StoreCodeCommand = new AsyncCommand(() => StoreCode());

            _ixterelServerService = IxterelServerService;
        }

        public ICommand StoreCodeCommand { get; }

        public string InputStoreCode
        {
            get { return _inputStoreCode; }
            set { SetProperty(ref _inputStoreCode, value); }
        }

        private async Task StoreCode()
        {
            // An empty or null code returns without calling the server or showing anything.
            if (!string.IsNullOrEmpty(InputStoreCode))
            {
                var response = await _ixterelServerService.GetMarketEndPointByStoreCodeAsync(InputStoreCode);

                // Any response containing the text "Invalid Store Code" is treated as a rejection
                // and raises an alert; every other response is parsed.
                if (!response.Contains("Invalid Store Code"))
                {
                    var data = response.Split('|');

                    // Expected shape is "suffix|machineId": "abc|42" stores IxterelSufix "abc"
                    // and MachineId "42". Any other number of pieces stores nothing and does not
                    // navigate.
                    if (data.Length == 2)
                    {
                        Application.Current.Properties["StoreCode"] = InputStoreCode;
                        Application.Current.Properties["IxterelSufix"] = data[0];
                        Application.Current.Properties["MachineId"] = data[1];
                        // Saving before the push writes the values to storage before MainPage is
                        // shown.
                        await Application.Current.SavePropertiesAsync();

                        // This push passes ClearHistory = true in its navigation options.
                        await _navigationService.PushAsync<SelsaNo.Pages.MainPage>(options: new NavigationOptions { ClearHistory = true });
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Invalid Store Code", "OK");
                }

            }

        }



    }
}
