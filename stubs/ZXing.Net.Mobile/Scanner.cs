// Stand-in for ZXing.Net.Mobile and ZXing.Net.Mobile.Forms: the scanner page, its overlay and the scanner.
// The camera is the host's: it raises OnScanResult on the scanner page on screen.
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace ZXing.Mobile
{
    /// <summary>
    /// This is empty here, while the real options carry settings such as the barcode formats to
    /// look for. Since the stub has no members, nothing about scanning can be configured through
    /// it.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
    }

    // Scan() shows a scanner page modally and completes with the first result read, or null when the page is closed.
    public class MobileBarcodeScanner
    {
        public string TopText { get; set; }
        public string BottomText { get; set; }

        public async Task<Result> Scan()
        {
            var page = new ZXingScannerPage(null, new ZXingDefaultOverlay { TopText = TopText, BottomText = BottomText });
            var done = new TaskCompletionSource<Result>();
            page.OnScanResult += result =>
            {
                page.IsScanning = false;
                done.TrySetResult(result);
            };
            void OnModalPopped(object sender, ModalPoppedEventArgs e)
            {
                if (e.Modal == page)
                    done.TrySetResult(null);
            }
            var app = Application.Current;
            var navigation = app.MainPage.Navigation;
            app.ModalPopped += OnModalPopped;
            try
            {
                await navigation.PushModalAsync(page);
                var scanned = await done.Task;
                if (navigation.ModalStack.LastOrDefault() == page)
                    await navigation.PopModalAsync();
                return scanned;
            }
            finally
            {
                app.ModalPopped -= OnModalPopped;
            }
        }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        /// <summary>
        /// options is ignored, and only the overlay is shown as the page's content. The real page
        /// hands the options to its camera scanner view.
        /// </summary>
        public ZXingScannerPage(ZXing.Mobile.MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            Content = customOverlay ?? new ZXingDefaultOverlay();
        }

#pragma warning disable CS0067 // raised by the host's camera
        public event ScanResultDelegate OnScanResult;
#pragma warning restore CS0067

        public bool IsScanning { get; set; } = true;
    }

    public class ZXingDefaultOverlay : StackLayout
    {
        public static readonly BindableProperty TopTextProperty = BindableProperty.Create(nameof(TopText), typeof(string), typeof(ZXingDefaultOverlay), string.Empty);
        public static readonly BindableProperty BottomTextProperty = BindableProperty.Create(nameof(BottomText), typeof(string), typeof(ZXingDefaultOverlay), string.Empty);

        public ZXingDefaultOverlay()
        {
            var top = new Label { HorizontalTextAlignment = TextAlignment.Center };
            top.SetBinding(Label.TextProperty, new Binding(nameof(TopText), source: this));
            var bottom = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.EndAndExpand };
            bottom.SetBinding(Label.TextProperty, new Binding(nameof(BottomText), source: this));
            Children.Add(top);
            Children.Add(bottom);
        }

        public string TopText { get => (string)GetValue(TopTextProperty); set => SetValue(TopTextProperty, value); }
        public string BottomText { get => (string)GetValue(BottomTextProperty); set => SetValue(BottomTextProperty, value); }
    }
}
