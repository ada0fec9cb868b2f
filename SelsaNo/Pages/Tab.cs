using Xamarin.Forms;

namespace SelsaNo.Pages
{
    /// <summary>
    /// A tab's content, hosted by MainPage.
    /// </summary>
    public class Tab : ContentView
    {
    }
}
