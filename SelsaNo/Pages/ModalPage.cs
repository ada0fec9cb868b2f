namespace SelsaNo.Pages
{
    /// <summary>
    /// A page shown modally; its view model is a ModalViewModel that returns a result.
    /// </summary>
    public class ModalPage : Page
    {
    }
}
