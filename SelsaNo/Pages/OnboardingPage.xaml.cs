/*
 * Code-behind that caches the page's view model and hands each carousel position change to it,
 * ignoring the event's position values.
 */
using SelsaNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingPage : Page
    {
        OnboardingViewModel vm;
        public OnboardingPage()
        {
            InitializeComponent();
            // The explicit cast throws if ViewModel holds another type.
            vm = (OnboardingViewModel)this.ViewModel;
        }

        private void CarouselView_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            vm.PositionChangedAsync();
        }
    }
}
