/*
 * Drives the welcome screen with two sign-in routes plus links to sign-up and password recovery.
 * Operator sign-in sends email and password to the Ixterel server and, on success, marks the app
 * as operator-managed and opens the machine list. Store code sign-in resolves the code to a suffix
 * and machine id and opens MainPage. Both routes write their results to
 * Application.Current.Properties and save them before navigating, and both share the IxterelSufix
 * key.
 */
using Acr.UserDialogs;
using SelsaNo.Pages;
using SelsaNo.Services.IxterelServer;
using SelsaNo.Services.Navigation;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class WelcomeViewModel : ViewModel
    {
        private readonly IIxterelServer _ixterelServerService;

        private string _email;
        private string _password;
       
        private string _inputStoreCode;

        public WelcomeViewModel(IIxterelServer IxterelServerService)
        {
            // The sign-up and forgot-password commands only push their pages and read none of the
            // fields.
            SignupCommand = new AsyncCommand(() => _navigationService.PushAsync<VerifyNumberPage>());
            ForgotPasswordCommand = new AsyncCommand(() => _navigationService.PushAsync<ForgotPasswordPage>());
            _ixterelServerService = IxterelServerService;

            LoginCommand = new AsyncCommand(() => OperatorLoginAsync());
            StoreCodeCommand = new AsyncCommand(() => StoreCode());
        }
        
        public ICommand LoginCommand { get; }

        public ICommand SignupCommand { get; }

        public ICommand ForgotPasswordCommand { get; }

        public ICommand MarketUserCommands { get; }
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        /// <summary>
        /// Operator sign-in. Any response that contains neither rejection text and is not the
        /// "Error" of an unreachable server is taken as the operator's IxterelSufix.
        /// </summary>
        private async Task OperatorLoginAsync()
        {
            // Both fields must be non-empty; otherwise the server is not called and an alert is
            // shown instead.
            if (!string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password))
            {
                var response = await _ixterelServerService.OperatorLogin(Email, Password);

                // Both rejection texts lead to the same "Invalid Credentials" alert below, so the
                // user is not told which field was wrong.
                if (!response.Contains("Invalid Email") && !response.Contains("Invalid Password") && response != "Error")
                {
                    // OperatorManager is stored as the string "True", not as a bool.
                    Application.Current.Properties["OperatorManager"] = "True";
                    // The whole response is kept: a response "xyz" becomes IxterelSufix "xyz".
                    // Store code sign-in writes the same key, so the latest sign-in of either kind
                    // wins.
                    Application.Current.Properties["IxterelSufix"] = response;
                    await Application.Current.SavePropertiesAsync();

                    // Unlike the store-code route, this push passes no navigation options.
                    await _navigationService.PushAsync<MachineListPage>();

                }
                else if (response.Contains("Invalid Email"))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Invalid Credentials", "OK");
                }
                else if (response.Contains("Invalid Password"))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Invalid Credentials", "OK");
                }
                else
                {
                    // Reached only when the response is exactly "Error".
                    await Application.Current.MainPage.DisplayAlert("Error", "Connection error", "OK");
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", " Invalid Credentials", "OK");
            }

        }


        public ICommand StoreCodeCommand { get; }

        public string InputStoreCode
        {
            get { return _inputStoreCode; }
            set { SetProperty(ref _inputStoreCode, value); }
        }

        private async Task StoreCode()
        {
            // A blank code shows the same "Invalid Store Code" alert as a server rejection,
            // without calling the server.
            if (!string.IsNullOrEmpty(InputStoreCode))
            {
                var response = await _ixterelServerService.GetMarketEndPointByStoreCodeAsync(InputStoreCode);

                if (!response.Contains("Invalid Store Code"))
                {
                    var data = response.Split('|');

                    // The split on '|' must give exactly two pieces: "abc|42|x" gives three, so
                    // nothing is stored, no alert is shown and the view stays put.
                    if (data.Length == 2)
                    {
                        Application.Current.Properties["StoreCode"] = InputStoreCode;
                        Application.Current.Properties["IxterelSufix"] = data[0];
                        Application.Current.Properties["MachineId"] = data[1];
                        // Saving before the push writes the store code, suffix and machine id to
                        // storage before MainPage appears.
                        await Application.Current.SavePropertiesAsync();

                        await _navigationService.PushAsync<SelsaNo.Pages.MainPage>(options: new NavigationOptions { ClearHistory =true});
                     }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Invalid Store Code", "OK");
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Invalid Store Code", "OK");
            }
        }

    }
}
