namespace SelsaNo.Pages
{
    public partial class AccountTab : Tab
    {
        public AccountTab()
        {
            InitializeComponent();
        }
    }
}
