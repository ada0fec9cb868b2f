/*
 * Builds the page from XAML and focuses the search box when it starts.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    public partial class SearchMachinePage : Page
    {
        public SearchMachinePage() 
        {
            // Creates the XAML-declared controls that later code relies on.
            InitializeComponent();
        }

        protected override void OnStart()
        {
            base.OnStart();

            _txtSearch.Focus();
        }
    }
}
