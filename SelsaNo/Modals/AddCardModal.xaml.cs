/*
 * Code-behind whose constructor only builds the page from its XAML markup.
 */
using SelsaNo.Pages;

namespace SelsaNo.Modals
{
    public partial class AddCardModal : ModalPage
    {
        public AddCardModal()
        {
            // Creates the XAML-declared elements, so it runs before any code uses them.
            InitializeComponent();
        }
    }
}
