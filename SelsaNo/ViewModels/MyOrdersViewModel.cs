using SelsaNo.Models;
using SelsaNo.Services.Orders;
using SelsaNo.Services.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;

namespace SelsaNo.ViewModels
{
    public class MyOrdersViewModel : ViewModel
    {
        private readonly IOrderService _orderService;
        private LayoutState _loadState;

        public LayoutState LoadState
        {
            get { return _loadState; }
            private set { SetProperty(ref _loadState, value); }
        }

        public Order[] Orders { get; private set; }

        public MyOrdersViewModel(IOrderService orderService)
        {
            _orderService = orderService;
        }

        public override void OnStart()
        {
            base.OnStart();
            LoadOrdersAsync();
        }

        private async Task LoadOrdersAsync()
        {
            LoadState = LayoutState.Loading;            // load screen shows while orders are loading
            Order[] orders;
            try
            {
                orders = await _orderService.GetOrdersAsync();  // awaits for orders to load 
            }
            catch (Exception ex)
            {
                LoadState = LayoutState.Empty;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                return;
            }
            Orders = orders; 
            foreach(var order in Orders) // This foreach sets the default dropdown for all orders are set to false 
            {
                order.IsExpanded = false;
            }
            OnPropertyChanged(nameof(Orders));
            

            LoadState = Orders.Length == 0 ? LayoutState.Empty : LayoutState.Success; // An if statement based upon the .Length of the name and number of orders above
                                                                                      // This if statement will look at the length of the orders and name "Orders"  if there are no orders that order letter in this case Empty Message thats custom in Xaml and page
        }
    }
}
