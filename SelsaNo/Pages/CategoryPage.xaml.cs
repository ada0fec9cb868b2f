/*
 * Code-behind for a XAML-defined view whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryPage
    {
        public CategoryPage()
        {
            // Builds the XAML-declared elements; named elements are unset before this call.
            InitializeComponent();
        }
    }
}
