/*
 * Adds no state, commands or behaviour to the base view model.
 */
namespace SelsaNo.ViewModels
{
    public class NotificationsViewModel : ViewModel
    {
        public NotificationsViewModel()
        {
        }
    }
}
