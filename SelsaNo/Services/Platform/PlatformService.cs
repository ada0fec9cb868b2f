/*
 * Closes the app through the current Xamarin.Forms Application's Quit method.
 */
using Xamarin.Forms;

namespace SelsaNo.Services.Platform
{
    public class PlatformService : IPlatformService
    {
        public void Quit()
        {
            Application.Current.Quit();
        }
    }
}
