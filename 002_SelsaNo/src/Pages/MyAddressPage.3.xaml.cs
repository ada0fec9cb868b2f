using SelsaNo.ViewModels;
using Xamarin.Forms;

namespace SelsaNo.Pages
{
    public partial class MyAddressPage : Page
    {
        public MyAddressPage ()
        {
            InitializeComponent ();        
        }

        internal static Binding AddAddressCommandBinding =>
            new Binding(nameof(MyAddressViewModel.AddAddressCommand));

        internal static Binding LoadStateBinding =>
            new Binding(nameof(MyAddressViewModel.LoadState));

        internal static Binding ViewModelBinding =>
            new Binding(".");

        internal static DataTemplate SpacerTemplate =>
            new DataTemplate(() => new BoxView { HeightRequest = 15d });
    }
}
