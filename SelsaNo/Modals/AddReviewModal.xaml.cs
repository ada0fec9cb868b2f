/*
 * Modal page whose layout comes from its paired XAML markup.
 */
using SelsaNo.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Modals
{
    public partial class AddReviewModal : ModalPage
    {
        public AddReviewModal()
        {
            // Builds the XAML-declared elements; they are unset before this runs.
            InitializeComponent();
        }
    }
}
