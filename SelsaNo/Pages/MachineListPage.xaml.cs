/*
 * Holds the machine list page; its constructor only runs InitializeComponent.
 */
namespace SelsaNo.Pages
{
    public partial class MachineListPage : Page
    {
        public MachineListPage()
        {
            InitializeComponent();
        }
    }
}
