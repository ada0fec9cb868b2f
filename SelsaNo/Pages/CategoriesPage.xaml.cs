/*
 * Code-behind whose constructor builds the page from its build-time compiled XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriesPage : Page
    {
        public CategoriesPage()
        {
            // Creates the XAML-declared elements, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
