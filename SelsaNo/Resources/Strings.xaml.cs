/*
 * Code-behind that fills a resource dictionary from its compiled XAML definition.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Strings : ResourceDictionary
    {
        public Strings()
        {
            // Required for any entries to exist.
            InitializeComponent();
        }
    }
}
