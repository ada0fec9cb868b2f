/*
 * Empty view model that adds no members beyond its ViewModel base.
 */
namespace SelsaNo.ViewModels
{
    public class AboutViewModel : ViewModel
    {
        public AboutViewModel()
        {
        }
    }
}
