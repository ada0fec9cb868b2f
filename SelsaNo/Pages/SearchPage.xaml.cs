using Xamarin.Forms;

namespace SelsaNo.Pages
{
    public partial class SearchPage : Page
    {
        /// <summary>
        /// Initializes a new instance of the SearchPage class.
        /// </summary>
        public SearchPage()
        {
            this.InitializeComponent();
        }

        protected override void OnStart()
        {
            base.OnStart();
            _txtSearch.Focus();
        }
    }
}
