/*
 * Steps a favorite product's quantity up or down: both button handlers take the Product from the
 * tapped Syncfusion effects view's touch-up command parameter and pass +1 or -1 to one shared
 * step.
 */
using SelsaNo.Models;
using SelsaNo.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesTab : Tab
    {
        public FavoritesTab()
        {
            InitializeComponent();
        }

        private void IncreaseButtonClicked(object sender, EventArgs e)
        {
            var product = (Product)(sender as Syncfusion.XForms.EffectsView.SfEffectsView).TouchUpCommandParameter;
            ChangeQuantity(product, 1);
        }

        private void DecreaseButtonClicked(object sender, EventArgs e)
        {
            var product = (Product)(sender as Syncfusion.XForms.EffectsView.SfEffectsView).TouchUpCommandParameter;
            ChangeQuantity(product, -1);
        }

        private void ChangeQuantity(Product product, int delta)
        {
            // Decreases stop at 1, so 2 becomes 1 and then stays; increases have no cap.
            if (delta > 0 || product.Quantity > 1)
            {
                product.Quantity += delta;
            }
        }
    }
}
