/*
 * Signs a market user in against the server and remembers the session in the app's persisted
 * properties. If a "SesionStart" flag is already stored, the constructor logs in again right away
 * with the stored email and password. On a successful login the user is kept in GlobalResources,
 * the flag and credentials are saved, and MainPage is pushed. On a failed login any stored session
 * keys are removed.
 */
using SelsaNo.DataModels;
using SelsaNo.Pages;
using SelsaNo.Services;
using SelsaNo.Services.MachineProducts;
using SelsaNo.Services.IxterelServer;
using SelsaNo.Services.Navigation;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class MarketLoginViewModel : ViewModel
    {
        private readonly IIxterelServer _ixterelServerService;
        private string _email;
        private string _password;

        public ICommand LoginCommand { get; }
        public ICommand MarketUserCommands { get; }
        public MarketLoginViewModel( IIxterelServer IxterelServerService)
        {
            _ixterelServerService = IxterelServerService;

            // SessionStart is async void, so it runs while the constructor returns and before
            // LoginCommand is assigned.
            if (Application.Current.Properties.ContainsKey("SesionStart"))
            {
                SessionStart();
            }

            LoginCommand = new AsyncCommand(() => LoginAsync(Email, Password), allowsMultipleExecutions: false);
        }
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        
        /// <summary>
        /// Any exception from the stored-credentials login is caught here and shown as an alert.
        /// </summary>
        public async void SessionStart()
        {
            try
            {
                string email = Application.Current.Properties["Email"] as string;
                string password = Application.Current.Properties["Password"] as string;
                await LoginAsync(email, password);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Does nothing when either value is null or empty. Exceptions from the server call are not
        /// caught here.
        /// </summary>
        private async Task LoginAsync(string email, string password)
        {
            

            if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
            {

                // Each login request carries the same fixed MachineId together with the entered
                // credentials.
                MarketUser marketUser = new MarketUser() { Email = email, Password = password, MachineId = new Guid("D911DEA2-7CE1-4DA5-98C0-FD91F4F1D26F") };

                MarketUser user = await _ixterelServerService.MarketUserLoginAsync(marketUser);

                // An empty Id from the server counts as a failed login.
                if (user.Id != Guid.Empty)
                {
                    GlobalResources.App.SesionMarketUser = user;

                    // The credentials saved here are the ones the server returned, and
                    // SessionStart reads them on the next start.
                    Application.Current.Properties["SesionStart"] = "true";
                    Application.Current.Properties["Email"] = user.Email;
                    Application.Current.Properties["Password"] = user.Password;
                    await Application.Current.SavePropertiesAsync();


                    await _navigationService.PushAsync<MainPage>();
                    
                }
                else
                {
                    // The saved session is cleared only if one exists, so a failed first login
                    // writes nothing.
                    if (Application.Current.Properties.ContainsKey("SesionStart"))
                    {
                        Application.Current.Properties.Remove("SesionStart");
                        Application.Current.Properties.Remove("Email");
                        Application.Current.Properties.Remove("Password");
                        await Application.Current.SavePropertiesAsync();
                    }

                }
                    
            }
        }
    }
}
