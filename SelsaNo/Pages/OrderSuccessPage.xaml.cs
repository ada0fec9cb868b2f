/*
 * Code-behind for a page whose whole content comes from its XAML markup.
 */
namespace SelsaNo.Pages
{
    public partial class OrderSuccessPage
    {
        public OrderSuccessPage()
        {
            // Builds the markup's controls; without this call the page shows nothing.
            InitializeComponent();
            
        }
    }
}
