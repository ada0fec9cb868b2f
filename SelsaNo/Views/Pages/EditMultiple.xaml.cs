/*
 * Shows a popup where the user edits a product's quantity, minimum and maximum with plus and minus
 * buttons, then sends the new values over a SignalR hub. The constructor fills the controls and
 * keeps the starting text of the three values. Save compares the current text against that
 * starting text and refuses an unchanged edit. Otherwise it records the product id and update type
 * in the app's shared state, serializes a MarketProduct to JSON, invokes the hub, and closes the
 * popup half a second later.
 */
using System;
using SelsaNo.Models;
using Microsoft.AspNetCore.SignalR.Client;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using SelsaNo.ViewModels;

namespace SelsaNo.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditMultiple : Rg.Plugins.Popup.Pages.PopupPage
    {
        Guid _productId;
        /// <summary>
        /// Starting text of the three values, compared as strings on save, so an edit that returns
        /// a value to where it started counts as unchanged.
        /// </summary>
        string _originalQuantity;
        string _originalMinimum;
        string _originalMaximum;
        public EditMultiple(SelsaNo.Models.Product product)
        {
            InitializeComponent();
            _productId = product.Id;
            Name.Text = product.Name;
            Img.Source = product.ImageSource;
            Quantity.Text = product.Quantity.ToString();
            _originalQuantity = product.Quantity.ToString();
            MinQty.Text = product.Minimum.ToString();
            MaxQty.Text = product.Maximum.ToString();
            _originalMinimum = MinQty.Text;
            _originalMaximum = MaxQty.Text;

        }

        async void SaveItem_Clicked(System.Object sender, System.EventArgs e)
        {
            // All three must match to be refused; changing only the maximum, say from 10 to 11, is
            // enough to send.
            if (_originalQuantity == Quantity.Text && _originalMinimum == MinQty.Text && _originalMaximum == MaxQty.Text)
            {
                 await DisplayAlert("Error", "Quantity Unchanged!", "OK");
            }
            else
            {
                HubConnection hub = GlobalResources.App.hubConnection;
                // Sending happens only while the shared connection reports Connected; otherwise an
                // alert is shown and the shared state is left untouched.
                if (hub != null && hub.State == HubConnectionState.Connected)
                {
                    try
                    {
                        // Set last updated item stuff
                        GlobalResources.App.LastServerHubObjectId = _productId.ToString();
                        GlobalResources.App.LastServerHubUpdateType = "MarketProductQuantityUpdate";

                        //Send to hub
                        string productJson = Newtonsoft.Json.JsonConvert.SerializeObject(new DataModels.MarketProduct { Id = _productId, Quantity = int.Parse(Quantity.Text), MinimumQuantity = int.Parse(MinQty.Text), MaximumQuantity = int.Parse(MaxQty.Text), MachineId = GlobalResources.App.ID });
                        // A failed invoke, or a field that int.Parse cannot read, lands in the
                        // catch and is shown as an alert with the popup left open.
                        await hub.InvokeAsync("SendMarketProductObjectUpdate", productJson);
                        // Returning false makes the timer fire once, closing the popup 0.5 seconds
                        // after a successful send.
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
        /// <summary>
        /// Decrements stop at zero, so the minus button never makes the quantity negative.
        /// </summary>
        void RestQuantity_TouchUp(System.Object sender, EventArgs e)
        {
            int quantity = int.Parse(Quantity.Text);
            if (quantity > 0)
            {
                quantity--;
                Quantity.Text = quantity.ToString();
            }
        }
        /// <summary>
        /// Increments have no upper limit.
        /// </summary>
        void SumQuantity_TouchUp(System.Object sender, EventArgs e)
        {
            int quantity = int.Parse(Quantity.Text);

            quantity++;
            Quantity.Text = quantity.ToString();
        }
        /// <summary>
        /// Same floor-at-zero rule as the quantity, applied to the minimum.
        /// </summary>
        void RestMin_TouchUp(System.Object sender, EventArgs e)
        {
            int minimum = int.Parse(MinQty.Text);
            if (minimum > 0)
            {
                minimum--;
                MinQty.Text = minimum.ToString();
            }
        }
        void SumMin_TouchUp(System.Object sender, EventArgs e)
        {
            int minimum = int.Parse(MinQty.Text);

            minimum++;
            MinQty.Text = minimum.ToString();
        }
        /// <summary>
        /// Same floor-at-zero rule, applied to the maximum.
        /// </summary>
        void RestMax_TouchUp(System.Object sender, EventArgs e)
        {
            int maximum = int.Parse(MaxQty.Text);
            if (maximum > 0)
            {
                maximum--;
                MaxQty.Text = maximum.ToString();
            }
        }
        void SumMax_TouchUp(System.Object sender, EventArgs e)
        {
            int maximum = int.Parse(MaxQty.Text);

            maximum++;
            MaxQty.Text = maximum.ToString();
        }
    }
}
