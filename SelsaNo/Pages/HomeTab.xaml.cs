/*
 * Opens a full-screen barcode scanner as a modal page when the button is clicked, using a custom
 * overlay with a focus hint and a Cancel button. Cancel just closes the modal; a successful scan
 * stops scanning, closes the modal and writes the decoded text to debug output.
 */
using Xamarin.Forms;

namespace SelsaNo.Pages {
    public partial class HomeTab : Tab {
        public HomeTab() {
            InitializeComponent();
        }

        private async void Barcod_Clicked(System.Object sender, System.EventArgs e) {
            Xamarin.Forms.Button cancelButton = new Xamarin.Forms.Button {
                Text = "Cancel", 
                HorizontalOptions = Xamarin.Forms.LayoutOptions.Center, 
                VerticalOptions = Xamarin.Forms.LayoutOptions.Start
            };
            ZXing.Net.Mobile.Forms.ZXingDefaultOverlay zxingOverlay = new ZXing.Net.Mobile.Forms.ZXingDefaultOverlay {
                TopText = "Touch to focus", 
                BottomText = string.Empty
            };
            Xamarin.Forms.StackLayout defaultOverlay = new Xamarin.Forms.StackLayout {
                Children = {
                    zxingOverlay, 
                    cancelButton
                }, 
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
            };
            // Null options leave the scanner at its defaults, and the stack layout takes the place
            // of the built-in overlay.
            ZXing.Net.Mobile.Forms.ZXingScannerPage scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage(null, defaultOverlay);
            cancelButton.Clicked += async delegate(System.Object s, System.EventArgs ed) {
                await this.Navigation.PopModalAsync();
            };
            scanPage.OnScanResult += delegate(ZXing.Result result) {
                // Scanning is switched off first so that later frames raise no further results
                // while the page is closing.
                scanPage.IsScanning = false;
                // The result event may be raised off the UI thread, so the navigation is moved
                // onto the main thread.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                    await this.Navigation.PopModalAsync();
                    System.Diagnostics.Debug.WriteLine(result.Text);
                });
            };
            await this.Navigation.PushModalAsync(scanPage);
            new ZXing.Mobile.MobileBarcodeScanner();
        }
    }
}
