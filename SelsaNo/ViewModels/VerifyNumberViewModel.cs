/*
 * Adds nothing of its own to the base ViewModel.
 */
namespace SelsaNo.ViewModels
{
    public class VerifyNumberViewModel : ViewModel
    {
    }
}
