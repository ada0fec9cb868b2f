/*
 * Code-behind for a page whose constructor only builds the view from its compiled XAML markup.
 */
using SelsaNo.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : Page
    {
        public ForgotPasswordPage()
        {
            // Builds the elements declared in XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
