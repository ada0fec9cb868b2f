/*
 * Tab whose whole content is loaded from its XAML markup.
 */
namespace SelsaNo.Pages
{
    public partial class MyOrdersTab : Tab
    {
        public MyOrdersTab()
        {
            InitializeComponent();
        }
    }
}
