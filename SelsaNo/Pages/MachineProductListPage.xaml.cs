/*
 * Page code-behind that lets the user fill the search box by scanning a barcode, change a
 * product's quantity with plus and minus controls, and send the product's quantity, minimum and
 * maximum to the server over the app's SignalR hub connection. A quantity change marks the product
 * visible, and saving clears that flag once the send has been started. The view model is picked up
 * whenever the binding context changes. Tapping a list item opens an edit popup, and a successful
 * send pops the topmost popup half a second later.
 */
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
            // The `as` cast yields null when the context is some other type, so _viewModel can be
            // null.
            this._viewModel = BindingContext as MachineProductListViewModel;
        }

        private async void Barcode_Clicked(object sender, EventArgs e)
        {
            try
            {
                var scanner = new ZXing.Mobile.MobileBarcodeScanner();
                scanner.TopText = "";
                scanner.BottomText = "";
                // Scan returns null when no code is read, and then the search text is left
                // unchanged.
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
         
            // The sender must be an SfEffectsView carrying the Product as its
            // TouchUpCommandParameter; otherwise the cast throws or product is null.
            Product product = ((Syncfusion.XForms.EffectsView.SfEffectsView)sender).TouchUpCommandParameter as Product;
            ChangeQuantity(product, 1);
        }
        void DecreaseButtonClicked(object sender, EventArgs e)
        {
            Product product = ((Syncfusion.XForms.EffectsView.SfEffectsView)sender).TouchUpCommandParameter as Product;
            ChangeQuantity(product, -1);
        }
     void ChangeQuantity(Product product, int delta)
        {
            // Increases always apply, but a decrease applies only while Quantity is above zero.
            // For example, with delta -1, a quantity of 1 becomes 0, while 0 stays 0.
            if(delta >= 0 || product.Quantity > 0)
            {
                product.Quantity += delta;
            }
            // Set even when a decrease was refused.
            product.visible = true;
        }

        void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            PopupNavigation.Instance.PushAsync(new EditMultiple((Product)e.ItemData));
        }

        void Save_Clicked(object sender, EventArgs e)
        {
            Product product = ((Button)sender).CommandParameter as Product;
            Save(product);
        }

        void Save(Product product)
        {

            SaveItem(product.Id, product.Quantity, product.Minimum, product.Maximum);
            // SaveItem is async void and not awaited, so the flag is cleared before the send
            // finishes or reports an error.
            product.visible = false;

        }

        private async void SaveItem(Guid id, int quantity, int minimum, int maximum)
        {
            var hubConnection = GlobalResources.App.hubConnection;
            if (hubConnection != null && hubConnection.State == HubConnectionState.Connected)
            {
                try
                {
                    // These global markers are set before the invoke and stay set if it fails.
                    GlobalResources.App.LastServerHubObjectId = id.ToString();
                    GlobalResources.App.LastServerHubUpdateType = "MarketProductQuantityUpdate";
                    // The payload carries the app's ID as MachineId alongside the product values.
                    string productJson = JsonConvert.SerializeObject(new MarketProduct() { Id = id, Quantity = quantity,MinimumQuantity = minimum, MaximumQuantity = maximum, MachineId = GlobalResources.App.ID});
                    await hubConnection.InvokeAsync("SendMarketProductObjectUpdate", productJson);
                    // The callback returns false, so the timer fires only once.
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
                // When the hub is null or not Connected, nothing is sent.
                await DisplayAlert("Error", "The connection is not active", "OK");
            }

        }

    }
}
