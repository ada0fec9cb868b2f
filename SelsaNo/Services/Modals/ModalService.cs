using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SelsaNo.Services.Pages;
using SelsaNo.ViewModels;
using Xamarin.Forms;

namespace SelsaNo.Services.Modals
{
    public class ModalService : IModalService
    {
        private readonly IPageService _pageService;

        public ModalService(IPageService pageService)
        {
            _pageService = pageService;
        }

        public void ShowLoading(string message)
        {
            UserDialogs.Instance.ShowLoading(message);
        }

        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }

        public Task<bool> ConfirmAsync(string message, string title = null)
        {
            // The alert is shown by the page on top: the top modal page, else the top page of the
            // navigation stack.
            var navigation = _pageService.MainPage.Navigation;
            var page = navigation.ModalStack.LastOrDefault() ?? navigation.NavigationStack.LastOrDefault() ?? _pageService.MainPage;

            return page.DisplayAlert(title, message, "Yes", "No");
        }

        public Task PopAsync()
        {
            return _pageService.MainPage.Navigation.PopModalAsync();
        }

        public async Task<object> PushAsync<T>(object navigationData = null) where T : Page
        {
            var page = _pageService.CreatePage<T>(navigationData);
            var navigation = _pageService.MainPage.Navigation;
            await navigation.PushModalAsync(page);

            // The result comes when the modal sets one, or as null when it is closed (its view
            // model's OnStop).
            var result = await ((ModalViewModel)page.BindingContext).GetResultAsync();

            // A modal that gave a result is still open, so it is closed here.
            if (navigation.ModalStack.Contains(page))
            {
                await navigation.PopModalAsync();
            }

            return result;
        }
    }
}
