/*
 * Slides a chosen tab and its matching image into view by animating a horizontal scroll, then
 * eases the scroll view's height to that tab's height. On the first size allocation it sets up the
 * layout and shows the login tab. It also opens a barcode scanner page modally and writes the
 * scanned text into the Code field.
 */
using SelsaNo.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoreCodePage : Page
    {
        const string SCROLL_ANIM_NAME = "scroll";
        const string RESIZE_ANIM_NAME = "resize";
        readonly uint SCROLL_ANIM_DURATION = 500;

        /// <summary>
        /// OnSizeAllocated runs on every size change, so this flag keeps the initial layout and the
        /// first GoTo to a single run.
        /// </summary>
        bool _measured;

        public StoreCodePage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (!_measured)
            {
                _measured = true;
                var bounds = new Rectangle(0, 0, width, AbsoluteLayout.AutoSize);
                AbsoluteLayout.SetLayoutBounds(_homeImage, bounds);
                _rootView.HeightRequest = height;
                GoTo(_loginView, _loginImage);
            }
        }

        void LoginLinkTapped(object sender, EventArgs e)
        {
            GoTo(_loginView, _loginImage);
        }

        void GoTo(View tab, Image image)
        {
            // Any scroll or resize still running is stopped first, so a repeated tap starts again
            // from the current offset instead of competing with the old animation.
            _scrollView.AbortAnimation(SCROLL_ANIM_NAME);
            _scrollView.AbortAnimation(RESIZE_ANIM_NAME);

            // The target is one viewport to the right of the current position: with ScrollX 0 and
            // Width 360 it is 360, and the tab and image are placed there.
            var left = _scrollView.ScrollX + _scrollView.Width;

            // Update anchors and visibility of the halfway image and selected tab
            var bounds = new Rectangle(left, 0, _scrollView.Width, AbsoluteLayout.AutoSize);
            AbsoluteLayout.SetLayoutBounds(tab, bounds);
            AbsoluteLayout.SetLayoutBounds(image, bounds);
            tab.IsVisible = image.IsVisible = true;

            // Animate the scroll view and scroll the halfway image along with it
            _scrollView.Animate(SCROLL_ANIM_NAME, x =>
            {
                // x runs from ScrollX to left over 500 ms at 16 ms steps, and both scroll views
                // get the same x so the image moves with the tab.
                _scrollView.ScrollToAsync(x, 0, false);
                _imageScrollView.ScrollToAsync(x, 0, false);
            }, _scrollView.ScrollX, left, 16, SCROLL_ANIM_DURATION, Easing.CubicOut, (_, cancelled) =>
            {
                // The resize runs only after the scroll completes, so an aborted scroll leaves the
                // height to the GoTo that replaced it.
                if (!cancelled)
                {
                    _scrollView.Animate(RESIZE_ANIM_NAME, h => _scrollView.HeightRequest = h,
                        _scrollView.HeightRequest, tab.Height, 16, 250, Easing.CubicOut);
                }
            });
        }

        async void ScannStoreCodeCommand_Clicked(object sender, EventArgs e)
        {
            var cancelButton = new Button
            {
                Text = "Cancel",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            var overlay = new ZXingDefaultOverlay
            {
                TopText = "Touch to focus",
                BottomText = string.Empty
            };
            var overlayLayout = new StackLayout
            {
                Children = { overlay, cancelButton },
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The scanner uses the custom overlay, whose Cancel button closes the modal page.
            var scanPage = new ZXingScannerPage(null, overlayLayout);
            cancelButton.Clicked += async (s, ed) =>
            {
                await Navigation.PopModalAsync();
            };

            scanPage.OnScanResult += (result) =>
            {
                // Scanning is turned off so no further results arrive while the page is closing.
                scanPage.IsScanning = false;

                // Closing the page and setting Code.Text are UI work, so they run on the main
                // thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Pop the page and show the result
                    await Navigation.PopModalAsync();

                    try
                    {
                        Code.Text = result.Text;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                });
            };

            await Navigation.PushModalAsync(scanPage);
          
            var scanner = new MobileBarcodeScanner();
        }
    }
}
