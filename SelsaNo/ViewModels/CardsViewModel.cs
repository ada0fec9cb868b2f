using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Modals;
using SelsaNo.Models;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    /// <summary>
    /// The customer's credit cards, kept with the page. Its page builds it with its navigation and
    /// itself.
    /// </summary>
    public class CardsViewModel : ViewModel
    {
        private LayoutState _loadState = LayoutState.Loading;

        public CardsViewModel(INavigation navigation, Page page)
        {
            AddCardCommand = new AsyncCommand(AddCardAsync);

            // Only the given card stays default.
            SetDefaultCardCommand = new Command<CreditCard>(card =>
            {
                foreach (var item in CreditCards)
                {
                    item.IsDefault = item == card;
                }
            });
        }

        public ObservableCollection<CreditCard> CreditCards { get; } = new ObservableCollection<CreditCard>();

        public LayoutState LoadState
        {
            get => _loadState;
            private set => SetProperty(ref _loadState, value);
        }

        public ICommand AddCardCommand { get; }
        public ICommand SetDefaultCardCommand { get; }

        public override void OnStart()
        {
            base.OnStart();
            LoadState = CreditCards.Count > 0 ? LayoutState.Success : LayoutState.Empty;
        }

        /// <summary>
        /// The card given in the modal is listed; closing it adds nothing.
        /// </summary>
        private async Task AddCardAsync()
        {
            var card = (CreditCard)await _modalService.PushAsync<AddCardModal>();
            if (card != null)
            {
                CreditCards.Add(card);
                LoadState = LayoutState.Success;
            }
        }
    }
}
