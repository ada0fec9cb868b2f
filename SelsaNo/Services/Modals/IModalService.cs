using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelsaNo.Services.Modals
{
    public interface IModalService
    {
        void ShowLoading(string message);

        void HideLoading();

        /// <summary>
        /// Asks the user a yes/no question; true means yes.
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = null);

        /// <summary>
        /// Closes the top modal page.
        /// </summary>
        Task PopAsync();

        /// <summary>
        /// Opens a modal page and waits for its view model's result (null when it is closed
        /// without one).
        /// </summary>
        Task<object> PushAsync<T>(object navigationData = null) where T : Page;
    }
}
