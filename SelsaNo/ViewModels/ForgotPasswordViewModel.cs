/*
 * Declares a view model with no state, commands or behavior beyond its base class.
 */
namespace SelsaNo.ViewModels;

public class ForgotPasswordViewModel : ViewModel
{
    public ForgotPasswordViewModel()
    {
    }
}
