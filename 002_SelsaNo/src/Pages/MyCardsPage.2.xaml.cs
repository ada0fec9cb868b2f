using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelsaNo.ViewModels;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCardsPage : Page
    {
        public MyCardsPage()
        {
            InitializeComponent();

            this.BindingContext = new CardsViewModel(Navigation, this);
        }
    }
}
