/*
 * Routes account menu selections by string id. Most ids push a page through the shared navigation
 * service, and favorites switches tabs with a MessagingCenter message. Sign-out asks for
 * confirmation, clears the stored session properties and returns to the login page with history
 * cleared.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services.Navigation;
using Xamarin.Forms;
using static System.Net.WebUtility;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.ViewModels
{
    public class AccountViewModel: ViewModel
    {
        public ICommand OpenMenuItemCommand { get; }

        public AccountViewModel()
        {
            // Disallowing multiple executions keeps a second tap from starting another navigation
            // while one is still running.
            OpenMenuItemCommand = new AsyncCommand<string>(OpenMenuItemAsync, allowsMultipleExecutions: false);
        }

        private async Task OpenMenuItemAsync(string menuItemId)
        {
            switch (menuItemId)
            {
                case "About":
                    await _navigationService.PushAsync<AboutPage>();
                    break;

                case "Favorites":
                    // Posts tab index 2 under "GoToTab" so a subscriber can switch tabs; no page
                    // is pushed.
                    MessagingCenter.Send<object, int>(this, "GoToTab", 2);
                    break;

                case "Cards":
                    await _navigationService.PushAsync<MyCardsPage>();
                    break;

                case "Transactions":
                    await _navigationService.PushAsync<TransactionsPage>();
                    break;

                case "Sign out":
                    await LogoutAsync();
                    break;
            }
        }


        private async Task LogoutAsync()
        {
            if (await _modalService.ConfirmAsync("Are you sure you want to sign out?", "Sign Out"))
            {
                // Because of the key check, Email and Password are removed and properties saved
                // only when a session marker exists. Navigation to the login page still happens
                // after confirmation either way.
                if (Application.Current.Properties.ContainsKey("SesionStart"))
                {
                    Application.Current.Properties.Remove("SesionStart");
                    Application.Current.Properties.Remove("Email");
                    Application.Current.Properties.Remove("Password");
                    await Application.Current.SavePropertiesAsync();
                }

                await _navigationService.PushAsync<MarketLoginPage>(new NavigationOptions { ClearHistory = true });
            }
        }
        
    }
}
