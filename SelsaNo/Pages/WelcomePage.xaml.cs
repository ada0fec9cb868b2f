using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using SelsaNo.ViewModels;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : Page
    {
        /// <summary>
        /// Names the two animations so that a later call to GoTo can abort them by name before it
        /// starts new ones.
        /// </summary>
        const string SCROLL_ANIM_NAME = "scroll";
        const string RESIZE_ANIM_NAME = "resize";
        /// <summary>
        /// Length of the horizontal scroll animation in milliseconds. The height animation that
        /// follows it uses its own 250 ms.
        /// </summary>
        readonly uint SCROLL_ANIM_DURATION = 500;
        /// <summary>
        /// Set on the first size allocation so the layout setup below runs only once, even though
        /// OnSizeAllocated fires again on rotation or resize.
        /// </summary>
        bool _measured;

        public WelcomePage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (!_measured)
            {
                _measured = true;

                // The width is pinned to the page width and the height is left to the content, so
                // each panel fills exactly one screen horizontally.
                var bounds = new Rectangle(0, 0, width, AbsoluteLayout.AutoSize);
                AbsoluteLayout.SetLayoutBounds(_homeImage, bounds);
                AbsoluteLayout.SetLayoutBounds(_loginView, bounds);
                _rootView.HeightRequest = height;

                // The login panel is shown through the same slide-in path that any later switch
                // would use.
                GoTo(_loginView, _loginImage);
            }
        }


        void GoTo(View tab, Image image)
        {
            // Aborting both animations lets a new call start from the current scroll position
            // instead of competing with a previous scroll or resize.
            _scrollView.AbortAnimation(SCROLL_ANIM_NAME);
            _scrollView.AbortAnimation(RESIZE_ANIM_NAME);

            // The target sits one viewport to the right of where the view is now. For example,
            // with ScrollX 0 and Width 360, the tab and its image are placed at x=360 and the
            // scroll runs from 0 to 360.
            var x = _scrollView.ScrollX + _scrollView.Width;
            var sizingBounds = new Rectangle(x, 0, _scrollView.Width, AbsoluteLayout.AutoSize);
            AbsoluteLayout.SetLayoutBounds(tab, sizingBounds);
            AbsoluteLayout.SetLayoutBounds(image, sizingBounds);
            tab.IsVisible = image.IsVisible = true;

            // Animate scroll to this view
            _scrollView.Animate(SCROLL_ANIM_NAME,
                (d) =>
                {
                    // Each frame receives the interpolated offset d and moves both scroll views to
                    // it without their own animation, so the content and image views stay aligned.
                    _scrollView.ScrollToAsync(d, 0, false);
                    _imageScrollView.ScrollToAsync(d, 0, false);
                },
                _scrollView.ScrollX,
                x,
                length: SCROLL_ANIM_DURATION,
                easing: Easing.CubicOut,
                finished: (_, cancelled) =>
                {
                    // If the scroll was cancelled by a newer GoTo, that newer call performs its
                    // own resize, so this one is skipped.
                    if (!cancelled)
                    {
                        // The height eases from the current request to the measured height of the
                        // new tab.
                        _scrollView.Animate(RESIZE_ANIM_NAME, h => _scrollView.HeightRequest = h, _scrollView.HeightRequest, tab.Height, length: 250, easing: Easing.CubicOut);
                    }
                }
            );
        }

        /// <summary>
        /// Switches the form into store-code mode by swapping which controls are visible.
        /// Cancel_Clicked sets the same controls back to their login-mode values.
        /// </summary>
        private void Storecode_Clicked(object sender, EventArgs e)
        {
            titulo.Text = "Breakroom Store";
            subtitulo.Text= "Store Code";
            Cancel.IsVisible = true;
            InputStorecode.IsVisible = true; 
            Storecode.IsVisible = false;
            OR.IsVisible = false;
            Email.IsVisible = false;
            Password.IsVisible = false;
            Login.IsVisible = false;
            StoreCode.IsVisible = true;
            
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            titulo.Text = "Inventory management";
            subtitulo.Text = "Login";
            Cancel.IsVisible = false;
            InputStorecode.IsVisible = false;
            Storecode.IsVisible = true;
            OR.IsVisible = true;
            Email.IsVisible = true;
            Password.IsVisible = true;
            Login.IsVisible = true;
            StoreCode.IsVisible = false;

        }

        private async void ScannStoreCodeCommand_Clicked(object sender, EventArgs e)
        {

            Button cancelButton = new Button { Text = "Cancel", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start };

            ZXingDefaultOverlay overlay = new ZXingDefaultOverlay
            {
                TopText = "Touch to focus",
                BottomText = string.Empty
            };

            var stacklayout = new StackLayout { Children = { overlay, cancelButton }, VerticalOptions = LayoutOptions.FillAndExpand };

            // The stack is passed as the custom overlay, so the cancel button and prompt text
            // appear over the camera view.
            var scanPage = new ZXingScannerPage(null, stacklayout);
            cancelButton.Clicked += async (s, ed) =>
            {
                await Navigation.PopModalAsync();
            };

            scanPage.OnScanResult += (result) =>
            {
                // Scanning stops at the first result, so no further results are raised while the
                // modal page closes.
                scanPage.IsScanning = false;
                // Navigation and the label update are run on the main thread because the result
                // handler is not tied to the UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {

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
            new MobileBarcodeScanner();
        }
    }
}
