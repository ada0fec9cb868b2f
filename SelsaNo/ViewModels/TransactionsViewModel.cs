/*
 * Loads the transaction list when the view starts and reports progress through LoadState for a
 * state-driven layout. LoadState moves from Loading to Success or Empty, and a failed load also
 * shows an alert with the exception message.
 */
using SelsaNo.Models;
using SelsaNo.Services.Transactions;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class TransactionsViewModel : ViewModel
    {
        private readonly ITransactionService _transactionService;

        private LayoutState _loadState;

        public TransactionsViewModel(ITransactionService transactionService)
        {
            _transactionService = transactionService;
        }

        public Transaction[] Transactions { get; private set; }

        public LayoutState LoadState
        {
            get { return _loadState; }
            private set { SetProperty(ref _loadState, value); }
        }

        public override void OnStart()
        {
            base.OnStart();

            LoadTransactionsAsync();
        }

        private async Task LoadTransactionsAsync()
        {
            LoadState = LayoutState.Loading;

            try
            {
                Transactions = await _transactionService.GetTransactionsAsync();
            }
            catch (Exception ex)
            {
                // On failure Transactions keeps its earlier value while the layout is switched to
                // its empty state.
                LoadState = LayoutState.Empty;
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                return;
            }
            // The Transactions setter raises no change event, so the notice is raised here by
            // hand, before LoadState leaves Loading.
            OnPropertyChanged(nameof(Transactions));

            // A result of zero transactions gives Empty rather than Success.
            LoadState = Transactions.Length > 0 ? LayoutState.Success : LayoutState.Empty;
        }
    }
}
