/*
 * Defines a page whose layout is built by InitializeComponent when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    public partial class TransactionsPage : Page
    {
        public TransactionsPage()
        {
            InitializeComponent();
        }
    }
}
