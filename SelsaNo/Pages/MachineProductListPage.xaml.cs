using System;
using Xamarin.Forms;
using SelsaNo.Services.Pages;
using Microsoft.Extensions.DependencyInjection;
using SelsaNo.Services.Platform;
using SelsaNo.Services;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using SelsaNo.ViewModels;
using SelsaNo.DataModels;
using SelsaNo.Models;
using System.Timers;
using Rg.Plugins.Popup.Services;
using SelsaNo.Views.Pages;

namespace SelsaNo.Pages
{
    public partial class MachineProductListPage : Page
    {
        MachineProductListViewModel _viewModel;
        IPageService _pageService;
        IPlatformService _platformService;
        public MachineProductListPage()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            this._viewModel = BindingContext as MachineProductListViewModel;
        }

        private async void Barcode_Clicked(object sender, EventArgs e)
        {
            try
            {
                var scanner = new ZXing.Mobile.MobileBarcodeScanner();
                scanner.TopText = "";
                scanner.BottomText = "";
                var result = await scanner.Scan();
                if (result != null)
                {
                    SearchProduct.Text = result.ToString();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        void IncreaseButtonClicked(object sender, EventArgs e)
        {
         
            Product data = ((Syncfusion.XForms.EffectsView.SfEffectsView)sender).TouchUpCommandParameter as Product;
            ChangeQuantity(data, 1);
        }
        void DecreaseButtonClicked(object sender, EventArgs e)
        {
            Product data = ((Syncfusion.XForms.EffectsView.SfEffectsView)sender).TouchUpCommandParameter as Product;
            ChangeQuantity(data, -1);
        }
     void ChangeQuantity(Product product, int delta)
        {
            if(delta >= 0 || product.Quantity > 0)
            {
                product.Quantity += delta;
            }
            product.visible = true;
        }

        void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            PopupNavigation.Instance.PushAsync(new EditMultiple((Product)e.ItemData));
        }

        void Save_Clicked(object sender, EventArgs e)
        {
            Product data = ((Button)sender).CommandParameter as Product;
            Save(data);
        }

        void Save(Product product)
        {

            SaveItem(product.Id, product.Quantity, product.Minimum, product.Maximum);
            product.visible = false;

        }

        private async void SaveItem(Guid ID, int Quantity, int MinQty, int MaxQty)
        {
            var hubConnection = GlobalResources.App.hubConnection;
            if (hubConnection != null && hubConnection.State == HubConnectionState.Connected)
            {
                try
                {
                    GlobalResources.App.LastServerHubObjectId = ID.ToString();
                    GlobalResources.App.LastServerHubUpdateType = "MarketProductQuantityUpdate";
                    string jsonResponse = JsonConvert.SerializeObject(new MarketProduct() { Id = ID, Quantity = Quantity,MinimumQuantity = MinQty, MaximumQuantity = MaxQty, MachineId = GlobalResources.App.ID});
                    await hubConnection.InvokeAsync("SendMarketProductObjectUpdate", jsonResponse);
                    Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
                    {
                        PopupNavigation.Instance.PopAsync(true);
                        return false;
                    });
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
            else
            {
                await DisplayAlert("Error", "The connection is not active", "OK");
            }

        }

    }
}
