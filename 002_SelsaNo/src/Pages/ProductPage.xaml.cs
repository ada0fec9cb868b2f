using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelsaNo.Utils;
using SelsaNo.ViewModels;

namespace SelsaNo.Pages
{
    public partial class ProductPage : Page
    {
        public ProductPage()
        {
            InitializeComponent();
        }
    }
}
