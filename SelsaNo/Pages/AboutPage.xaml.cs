/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML.
 */
using SelsaNo.ViewModels;
using Xamarin.Forms;

namespace SelsaNo.Pages
{
    public partial class AboutPage : Page
    {
        public AboutPage()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
