using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services.Cart;
using SelsaNo.Services.Navigation;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;

namespace SelsaNo.ViewModels
{
    public class OrderSuccessViewModel : ViewModel
    {
        private Order _order;
        public ICommand TrackOrderCommand { get; }

        public OrderSuccessViewModel()
        {
            TrackOrderCommand = new AsyncCommand(() =>
                _navigationService.PushAsync<MainPage>(new NavigationOptions
                {
                    Data = _order
                }), allowsMultipleExecutions: true);
        }

        public override void Initialize(object navigationData)
        {
            base.Initialize(navigationData);
            _order = (Order)navigationData;
        }

        public override bool OnBackButtonPressed()
        {
            _navigationService.PopToRootAsync();
            return true;
        }

    }
}
