using System.Windows.Input;
using SelsaNo.Services;
using SelsaNo.Services.Modals;
using SelsaNo.Services.Navigation;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.ViewModels
{
    /// <summary>
    /// Base of the view models. Its page hands it the navigation data and its appearing,
    /// disappearing and back button.
    /// </summary>
    public abstract class ViewModel : ObservableObject
    {
        protected readonly INavigationService _navigationService;
        protected readonly IModalService _modalService;

        public ViewModel()
        {
            // Taken here, so they are set before any subclass constructor body runs.
            _navigationService = ServiceProvider.GetService<INavigationService>();
            _modalService = ServiceProvider.GetService<IModalService>();

            GoBackCommand = new AsyncCommand(() => _navigationService.PopAsync());
        }

        /// <summary>
        /// Pops the page by default.
        /// </summary>
        public ICommand GoBackCommand { get; protected set; }

        /// <summary>
        /// Receives the data the page was opened with.
        /// </summary>
        public virtual void Initialize(object navigationData)
        {
        }

        /// <summary>
        /// Called when the page first appears.
        /// </summary>
        public virtual void OnStart()
        {
        }

        /// <summary>
        /// Called when the page disappears.
        /// </summary>
        public virtual void OnStop()
        {
        }

        /// <summary>
        /// Returns true when the back button was handled here; false leaves it to the page.
        /// </summary>
        public virtual bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
