/*
 * Modal view model for writing a review. The rating and comment setters refresh the submit
 * command's enabled state. Submitting returns a new Review attributed to a user with the localized
 * You name and avatar.png.
 */
using SelsaNo.Models;
using SelsaNo.Resources;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class AddReviewViewModel : ModalViewModel
    {
        private float _rating;
        private string _comment;

        public float Rating
        {
            get { return _rating; }
            set { SetProperty(ref _rating, value, onChanged: SubmitCommand.ChangeCanExecute); }
        }

        public string Comment
        {
            get { return _comment; }
            // Leading and trailing newlines and spaces are trimmed, so a comment like " \n "
            // becomes empty and keeps submit disabled.
            set { SetProperty(ref _comment, value?.Trim('\n', ' '), onChanged: SubmitCommand.ChangeCanExecute); }
        }

        public Command SubmitCommand { get; }

        public AddReviewViewModel()
        {
            SubmitCommand = new Command(Submit, canExecute: () => _rating > 0 && !string.IsNullOrEmpty(_comment));
        }

        private void Submit()
        {
            SetResult(new Review
            {
                User = new User { Name = Resource.You, ProfilePicture = ImageSource.FromFile("avatar.png") },
                Rating = _rating,
                Comment = _comment
            });
        }
    }
}
