/*
 * Shows the reviews of the product handed over as navigation data and adds new ones. Initialize
 * points Reviews at that product's own collection and sets LoadState from its count: Empty for
 * none, Success otherwise, in place of the initial Loading. AddReviewAsync inserts into that same
 * collection, so a new review shows at once and stays on the product.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Modals;
using SelsaNo.Models;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;

namespace SelsaNo.ViewModels
{
    /// <summary>
    /// The reviews of one product, passed as navigation data.
    /// </summary>
    public class ReviewsViewModel : ViewModel
    {
        private Product _product;
        private LayoutState _loadState = LayoutState.Loading;

        public ReviewsViewModel()
        {
            AddReviewCommand = new AsyncCommand(AddReviewAsync);
        }

        public ObservableCollection<Review> Reviews { get; private set; }

        public LayoutState LoadState
        {
            get => _loadState;
            private set => SetProperty(ref _loadState, value);
        }

        public ICommand AddReviewCommand { get; }

        public override void Initialize(object navigationData)
        {
            base.Initialize(navigationData);
            _product = (Product)navigationData;

            Reviews = _product.Reviews;
            // Reviews has no notifying setter, so the view is told about the new collection here
            // by hand.
            OnPropertyChanged(nameof(Reviews));
            LoadState = Reviews.Count > 0 ? LayoutState.Success : LayoutState.Empty;
        }

        /// <summary>
        /// A review given in the modal goes first in the product's reviews; closing it adds nothing.
        /// </summary>
        private async Task AddReviewAsync()
        {
            var review = (Review)await _modalService.PushAsync<AddReviewModal>();
            if (review != null)
            {
                _product.Reviews.Insert(0, review);
                LoadState = LayoutState.Success;
            }
        }
    }
}
