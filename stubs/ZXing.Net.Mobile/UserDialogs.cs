// Stand-in for Acr.UserDialogs: the loading indicator, kept as state the host shows.
namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public bool IsLoading { get; private set; }
        public string LoadingText { get; private set; }

        public void ShowLoading(string title = null)
        {
            LoadingText = title;
            IsLoading = true;
        }

        public void HideLoading()
        {
            IsLoading = false;
            LoadingText = null;
        }
    }
}
