/*
 * Code-behind for a resource dictionary whose entries come from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Converters : ResourceDictionary
    {
        public Converters()
        {
            // Adds the XAML-declared entries.
            InitializeComponent();
        }
    }
}
