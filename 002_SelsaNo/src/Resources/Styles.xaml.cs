using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Resources
{
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }
    }
}
