/*
 * Collects a new product's fields, lets the user fill the barcode by scanning with ZXing, and
 * posts the product as JSON to the shop backend. On the first size allocation it sizes
 * `_loginView` to the page width and slides the scroll view onto it, then animates the height to
 * fit. Saving copies the entry controls into one reused `MarketProduct`, builds the URL from
 * `Settings` and an application property, and turns the plain-text response into an alert.
 * Scanning opens a modal scanner page and writes the scanned text into the barcode entry after
 * closing it.
 */
using SelsaNo.DataModels;
using SelsaNo.Services;
using SelsaNo.Services.Navigation;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using Newtonsoft.Json;
using ZXing.Net.Mobile.Forms;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddProduct : Page
    {
        /// <summary>
        /// `GoTo` aborts animations by these names, so a new call stops any scroll or resize still
        /// running from an earlier one.
        /// </summary>
        private const string SCROLL_ANIM_NAME = "scroll";
        private const uint SCROLL_ANIM_DURATION = 500;
        private const string RESIZE_ANIM_NAME = "resize";
        /// <summary>
        /// `OnSizeAllocated` can run many times, and this flag keeps the first-layout setup to a
        /// single run.
        /// </summary>
        private bool _measured;
        protected readonly INavigationService _navigationService;
        /// <summary>
        /// Read once when the page is built and copied into every product sent from it.
        /// </summary>
        public Guid ProductMachineId = ViewModels.GlobalResources.App.ID;
        String TelrivikApi = Settings.ShopBackendUrl;
        /// <summary>
        /// The same instance is reused across saves, and each click overwrites all six fields it
        /// sets.
        /// </summary>
        MarketProduct productToSend = new MarketProduct();

        public AddProduct()
        {
            InitializeComponent();
            // Resolved after `InitializeComponent`, and used only to open the machine list after a
            // successful save.
            _navigationService = ServiceProvider.GetService<INavigationService>();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (!_measured)
            {
                _measured = true;
                // Height `AutoSize` lets the view take the height of its content.
                var bounds = new Rectangle(0, 0, width, AbsoluteLayout.AutoSize);
                AbsoluteLayout.SetLayoutBounds(_loginView, bounds);
                _rootView.HeightRequest = height;
                GoTo(_loginView);
            }
        }

        /// <summary>
        /// Places `tab` one viewport width to the right of the current scroll position and animates
        /// the scroll onto it, then animates the height to `tab.Height`.
        /// </summary>
        private void GoTo(View tab)
        {
            _scrollView.AbortAnimation(SCROLL_ANIM_NAME);
            _scrollView.AbortAnimation(RESIZE_ANIM_NAME);
            // For example, with `ScrollX` 0 and `Width` 360, the tab is placed at x = 360 and the
            // scroll runs from 0 to 360.
            var targetX = _scrollView.ScrollX + _scrollView.Width;
            var bounds = new Rectangle(targetX, 0, _scrollView.Width, AbsoluteLayout.AutoSize);
            AbsoluteLayout.SetLayoutBounds(tab, bounds);
            tab.IsVisible = true;
            // Steps every 16 ms over 500 ms, and each frame jumps with `ScrollToAsync` without its
            // own animation.
            _scrollView.Animate(SCROLL_ANIM_NAME,
                x => _scrollView.ScrollToAsync(x, 0, false),
                _scrollView.ScrollX, targetX,
                16, SCROLL_ANIM_DURATION, Easing.CubicOut,
                (_, cancelled) =>
                {
                    // `cancelled` is true when a later `GoTo` aborted this animation, and then the
                    // resize is skipped.
                    if (!cancelled)
                        _scrollView.Animate(RESIZE_ANIM_NAME,
                            h => _scrollView.HeightRequest = h,
                            _scrollView.HeightRequest, tab.Height,
                            16, 250, Easing.CubicOut);
                });
        }

        private async void SaveItem_Clicked(object sender, EventArgs e)
        {
            // Parse failures land in the outer catch and show "Invalid product data": non-numeric
            // price or quantity text, or a null barcode, where `Trim` throws. `Convert` uses the
            // current culture, so the decimal separator depends on the device locale.
            try
            {
                productToSend.Name = Name.Text;
                productToSend.Price = Convert.ToDouble(Price.Text);
                productToSend.Barcode = Barcode.Text.Trim();
                productToSend.MinimumQuantity = Convert.ToInt32(MinimumQuantity.Text);
                productToSend.MaximumQuantity = Convert.ToInt32(MaximumQuantity.Text);
                productToSend.MachineId = ProductMachineId;

                // The URL is the backend URL, a slash, the `IxterelSufix` property and the fixed
                // path. If that property key is absent, the indexer throws, which the outer catch
                // reports as invalid data.
                Uri addProductUrl = new Uri(TelrivikApi + "/" + (Application.Current.Properties["IxterelSufix"] as string) + "Api/Api/LiveSync/AddProduct");


                var requestContent = new StringContent(JsonConvert.SerializeObject(productToSend), Encoding.UTF8, "application/json");
                using HttpClient client = new HttpClient();

                // Network and HTTP failures are caught here and show the exception's own message.
                try
                {
                    HttpResponseMessage result = await client.PostAsync(addProductUrl, requestContent);
                    

                    if (result.IsSuccessStatusCode)
                    {
                        string content = await result.Content.ReadAsStringAsync();
                        // The raw body is compared exactly and with case, so any other text, even
                        // with extra quotes or whitespace, falls to the unknown-error branch.
                        if (content == "Success")
                        {

                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Success", "Product Added Succesfuly!!", "Ok");
                            // The success path is the only one that leaves this page.
                            await _navigationService.PushAsync<MachineListPage>();

                        }
                        else if (content == "BarcodeExists")
                        {
                            await DisplayAlert("Error", "Barcode already exists", "Ok");

                        }
                        else
                        {
                            await DisplayAlert("Error", "Uknown error, please try later", "Ok");
                        }
                    }
                    else
                    {
                        // A non-success status code shows the same message as an unrecognised
                        // body.
                        await DisplayAlert("Error", "Uknown error, please try later", "Ok");
                    }


                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");

                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Invalid product data", "Ok");

            }


        }

        /// <summary>
        /// Builds a scanner page with a custom overlay and a cancel button, and shows it modally.
        /// </summary>
        private async void Barcodes_Clicked(object sender, EventArgs e)
        {
            var cancelBtn = new Button() { Text = "Cancel" };
            cancelBtn.HorizontalOptions = LayoutOptions.Center;
            cancelBtn.VerticalOptions = LayoutOptions.Start;
            var overlay = new ZXingDefaultOverlay
            {
                TopText = "Touch to focus",
                BottomText = string.Empty
            };

            // The overlay and cancel button are stacked vertically and passed to the scanner page
            // as its overlay.
            var layout = new StackLayout
            {
                Children =
                    {
                        overlay,
                        cancelBtn
                    },
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // create the scanning page, but don't set it as the
            // main page, you need to push it so the animations work
            var scanPage = new ZXingScannerPage(null, layout);

            // add the close button behaviour
            cancelBtn.Clicked += async (s, ed) =>
            {
                // stop the scanner
                await Navigation.PopModalAsync();
            };

            //hook into the event that is raised
            scanPage.OnScanResult += (result) =>
            {
                // Stop analysis until we navigate away, we need to do this inside
                // this event handler, but the actual page navigation needs to be
                // done outside of the handler so the ZxingScannerView has time to
                // stop things. Otherwise you get an exception when trying to scan
                // any code after this page.
                scanPage.IsScanning = false;

                // do the page navigation on the main thread so the scanner page
                // has time to finish whatever it is doing now
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // pop the page and show the result
                    await Navigation.PopModalAsync();
                    try
                    {
                        // Runs on the main thread after the modal page is popped, so the entry is
                        // updated from the UI thread.
                        Barcode.Text = result.Text;
                    }
                    catch (Exception ex)
                    {

                        throw;
                    }
                });
            };

            // Results arrive through the `OnScanResult` handler above, not from this call.
            await Navigation.PushModalAsync(scanPage);
            var scanners = new ZXing.Mobile.MobileBarcodeScanner();
        }
    }

    
}
