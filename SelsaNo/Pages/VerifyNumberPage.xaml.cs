/*
 * Page subclass whose whole layout comes from its XAML markup.
 */
namespace SelsaNo.Pages
{
    public partial class VerifyNumberPage : Page
    {
        public VerifyNumberPage()
        {
            InitializeComponent();
        }
    }
}
