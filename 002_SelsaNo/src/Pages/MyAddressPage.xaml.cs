using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.Pages
{
    public partial class MyAddressPage : Page
    {
        public MyAddressPage()
        {
            InitializeComponent();
        }

        private void Expander_Tapped(object sender, EventArgs e)
        {
            Expander expander = (Expander)sender;
            View animatedView = expander.FindByName<View>("dropdownIcon");

            animatedView.CancelAnimations();
            animatedView.RotateTo(expander.IsExpanded ? -180 : 0, expander.AnimationLength, expander.AnimationEasing);
        }
    }
}
