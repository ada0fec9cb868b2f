using System.Threading.Tasks;

namespace SelsaNo.Services.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// Opens the first page from what the app stored.
        /// </summary>
        void Initialize();

        Task PushAsync<T>(NavigationOptions options = null) where T : SelsaNo.Pages.Page;

        Task PopAsync();

        Task PopToRootAsync();
    }
}
