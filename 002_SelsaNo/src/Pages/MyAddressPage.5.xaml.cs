using SelsaNo.Enums;
using SelsaNo.Helpers;
using SelsaNo.Models;
using SelsaNo.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPopupLayout.XForms;
using System.Linq;
using Xamarin.Forms;
using SelsaNo.Modules;

namespace SelsaNo.Pages
{
    public partial class MyAddressPage : Page
    {
        void OnAddressItemTapped(object sender, TappedEventArgs e)
        {
            var address = e.Parameter != null
                ? e.Parameter as Address
                : (sender as View)?.BindingContext as Address;
            if (address == null) return;

            var isExpanded = !address.IsExpanded;
            address.IsExpanded = isExpanded;
            if (isExpanded)
            {
                foreach (var item in CurrentCustomer.Addresses.Where(vm => vm != address))
                    item.IsExpanded = false;
            }
        }
    }
}
