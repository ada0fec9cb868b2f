/*
 * Code-behind for a page whose XAML markup is compiled at build time.
 */
using SelsaNo.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : Page
    {
        public NotificationsPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
