/*
 * Holds the order passed to the success page. TrackOrderCommand pushes MainPage with that order
 * and then sends a "GoToTab" message for tab 1.
 */
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services.Cart;
using SelsaNo.Services.Navigation;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class OrderSuccessViewModel : ViewModel
    {
        private Order _order;
        public ICommand TrackOrderCommand { get; }

        public OrderSuccessViewModel()
        {
            TrackOrderCommand = new AsyncCommand(async () =>
            {
                await _navigationService.PushAsync<MainPage>(new NavigationOptions
                {
                    Data = _order
                });
                // MainPage has no view model to take the order: its orders tab (index 1) shows it.
                MessagingCenter.Send<object, int>(this, "GoToTab", 1);
            }, allowsMultipleExecutions: true);
        }

        public override void Initialize(object navigationData)
        {
            base.Initialize(navigationData);
            // Kept so that TrackOrderCommand can send it as navigation data.
            _order = (Order)navigationData;
        }

        /// <summary>
        /// Starts a pop to the root page without awaiting it, then returns true.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            _navigationService.PopToRootAsync();
            return true;
        }

    }
}
