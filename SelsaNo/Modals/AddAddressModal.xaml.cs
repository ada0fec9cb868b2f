/*
 * Code-behind for a modal page whose layout is declared in XAML that is compiled at build time.
 */
using SelsaNo.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAddressModal : ModalPage
    {
        public AddAddressModal()
        {
            // Builds the XAML-declared controls; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
