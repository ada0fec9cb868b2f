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
        Guid ID;
        string QuantityUpdate;
        string MinUpdate;
        string MaxUpdate;
        public EditMultiple(SelsaNo.Models.Product product)
        {
            InitializeComponent();
            ID = product.Id;
            Name.Text = product.Name;
            Img.Source = product.ImageSource;
            Quantity.Text = product.Quantity.ToString();
            QuantityUpdate = product.Quantity.ToString();
            MinQty.Text = product.Minimum.ToString();
            MaxQty.Text = product.Maximum.ToString();
            MinUpdate = MinQty.Text;
            MaxUpdate = MaxQty.Text;

        }

        async void SaveItem_Clicked(System.Object sender, System.EventArgs e)
        {
            if (QuantityUpdate.ToString() == Quantity.Text && MinUpdate == MinQty.Text && MaxUpdate == MaxQty.Text)
            {
                 await DisplayAlert("Error", "Quantity Unchanged!", "OK");
            }
            else
            {
                HubConnection hub = GlobalResources.App.hubConnection;
                if (hub != null && hub.State == HubConnectionState.Connected)
                {
                    try
                    {
                        // Set last updated item stuff
                        GlobalResources.App.LastServerHubObjectId = ID.ToString();
                        GlobalResources.App.LastServerHubUpdateType = "MarketProductQuantityUpdate";

                        //Send to hub
                        string MarketProduct = Newtonsoft.Json.JsonConvert.SerializeObject(new DataModels.MarketProduct { Id = ID, Quantity = int.Parse(Quantity.Text), MinimumQuantity = int.Parse(MinQty.Text), MaximumQuantity = int.Parse(MaxQty.Text), MachineId = GlobalResources.App.ID });
                        await hub.InvokeAsync("SendMarketProductObjectUpdate", MarketProduct);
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
        void RestQuantity_TouchUp(System.Object sender, EventArgs e)
        {
            int v = int.Parse(Quantity.Text);
            if (v > 0)
            {
                v--;
                Quantity.Text = v.ToString();
            }
        }
        void SumQuantity_TouchUp(System.Object sender, EventArgs e)
        {
            int v = int.Parse(Quantity.Text);

            v++;
            Quantity.Text = v.ToString();
        }
        void RestMin_TouchUp(System.Object sender, EventArgs e)
        {
            int v = int.Parse(MinQty.Text);
            if (v > 0)
            {
                v--;
                MinQty.Text = v.ToString();
            }
        }
        void SumMin_TouchUp(System.Object sender, EventArgs e)
        {
            int v = int.Parse(MinQty.Text);

            v++;
            MinQty.Text = v.ToString();
        }
        void RestMax_TouchUp(System.Object sender, EventArgs e)
        {
            int v = int.Parse(MaxQty.Text);
            if (v > 0)
            {
                v--;
                MaxQty.Text = v.ToString();
            }
        }
        void SumMax_TouchUp(System.Object sender, EventArgs e)
        {
            int v = int.Parse(MaxQty.Text);

            v++;
            MaxQty.Text = v.ToString();
        }
    }
}
