using Xamarin.Forms;

namespace SelsaNo.Services.Pages
{
    public interface IPageService
    {
        /// <summary>
        /// The application's main page.
        /// </summary>
        Page MainPage { get; set; }

        /// <summary>
        /// Creates a page and initializes its view model with the navigation data.
        /// </summary>
        T CreatePage<T>(object navigationData = null) where T : Page;
    }
}
