/*
 * Shows one machine, received through navigation, and opens its product list page with that same
 * machine as navigation data.
 */
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services.Cart;
using SelsaNo.Services.Navigation;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class MachineViewModel : ViewModel
    {

        public ICommand MachineProductListCommand { get; }

        public Machine Machine { get; private set; }

        public MachineViewModel(ICartService cartService)
        {
            // Passes the Machine held at the time of the tap; repeated taps may push more than one
            // page.
            MachineProductListCommand = new AsyncCommand(() =>
              _navigationService.PushAsync<MachineListPage>(new NavigationOptions
              {
                  Data = Machine
              }), allowsMultipleExecutions: true);

        }

        public override void Initialize(object navigationData)
        {
            base.Initialize(navigationData);
            Machine = (Machine)navigationData;
            // Raised by hand because the auto-property setter does not notify.
            OnPropertyChanged(nameof(Machine));
        }

    }
}
