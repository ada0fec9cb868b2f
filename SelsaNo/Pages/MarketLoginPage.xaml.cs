/*
 * Lays out a horizontally scrolling pair of views, tab content and a matching image row, then
 * slides in the login view once the page is first measured. GoTo places a tab and its image one
 * viewport width past the current scroll offset, scrolls both views there together, and then, if
 * the scroll was not cancelled, animates the height to fit the tab.
 */
using SelsaNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    public partial class MarketLoginPage : Page
    {
        readonly uint SCROLL_ANIM_DURATION = 500;
        const string SCROLL_ANIM_NAME = "scroll", RESIZE_ANIM_NAME = "resize";
        bool _measured;

        public MarketLoginPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // OnSizeAllocated can run many times, so the flag limits the initial layout and first
            // GoTo to the first call.
            if (!_measured)
            {
                _measured = true;
                var rect = new Rectangle(0, 0, width, AbsoluteLayout.AutoSize);
                AbsoluteLayout.SetLayoutBounds(_homeImage, rect);
                AbsoluteLayout.SetLayoutBounds(_loginView, rect);
                _rootView.HeightRequest = height;
                GoTo(_loginView, _loginImage);
            }
        }

        void GoTo(View tab, Image image)
        {
            // Aborting both animations keeps an earlier GoTo from still scrolling or resizing
            // during this one.
            _scrollView.AbortAnimation(SCROLL_ANIM_NAME);
            _scrollView.AbortAnimation(RESIZE_ANIM_NAME);
            // With ScrollX 0 and Width 400, x is 400, just past the visible area.
            double x = _scrollView.ScrollX + _scrollView.Width;
            var rect = new Rectangle(x, 0, _scrollView.Width, AbsoluteLayout.AutoSize);
            AbsoluteLayout.SetLayoutBounds(tab, rect);
            AbsoluteLayout.SetLayoutBounds(image, rect);
            tab.IsVisible = image.IsVisible = true;
            _scrollView.Animate(
                    name: SCROLL_ANIM_NAME,
                    callback: dx =>
                    {
                        // Both scroll views get the same offset, so the images stay lined up with
                        // the tabs.
                        _scrollView.ScrollToAsync(dx, 0, false);
                        _imageScrollView.ScrollToAsync(dx, 0, false);
                    },
                    start: _scrollView.ScrollX,
                    end: x,
                    length: SCROLL_ANIM_DURATION,
                    easing: Easing.CubicOut,
                    finished: (_, cancelled) =>
                    {
                        // A cancelled scroll leaves the height unchanged.
                        if (!cancelled)
                            _scrollView.Animate(
                                    name: RESIZE_ANIM_NAME,
                                    callback: h => _scrollView.HeightRequest = h,
                                    start: _scrollView.HeightRequest,
                                    end: tab.Height,
                                    length: 250,
                                    easing: Easing.CubicOut);
                    });
        }
    }
}
