/*
 * Drives a carousel of four slides with a single button. A swipe or NextCommand changes
 * CurrentSlideIndex, and PositionChangedAsync then sets the button's text. NextAsync advances the
 * index, or on the last slide leaves onboarding for WelcomePage.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Pages;
using SelsaNo.Resources;
using SelsaNo.Services.Navigation;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.ViewModels
{
    /// <summary>
    /// The introduction slides. Next moves to the next slide; on the last one it opens WelcomePage.
    /// </summary>
    public class OnboardingViewModel : ViewModel
    {
        /// <summary>
        /// The image, caption and logo flag of one carousel page.
        /// </summary>
        public class Slide
        {
            public string Image { get; set; }
            public string Title { get; set; }
            public bool ShowLogo { get; set; }
        }

        private int _currentSlideIndex;
        /// <summary>
        /// Starts as "Next" because index 0 is not the last slide.
        /// </summary>
        private string _title = "Next";

        public OnboardingViewModel()
        {
            NextCommand = new AsyncCommand(NextAsync);
        }

        public Slide[] Slides { get; } =
        {
            new Slide { Image = "welcome_1.png", Title = Resource.WelcomeTo, ShowLogo = true },
            new Slide { Image = "welcome_2.png", Title = Resource.BuyPremiumQualityFruits },
            new Slide { Image = "welcome_3.png", Title = Resource.BuyPremiumQualityProducts },
            new Slide { Image = "home_banner.png", Title = Resource.GetDiscountsOnAllProducts }
        };

        public int CurrentSlideIndex
        {
            get => _currentSlideIndex;
            set => SetProperty(ref _currentSlideIndex, value);
        }

        /// <summary>
        /// The text of the Next button.
        /// </summary>
        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public ICommand NextCommand { get; }

        /// <summary>
        /// Called when the slide changes, by a swipe or by Next.
        /// </summary>
        public Task PositionChangedAsync()
        {
            // With four slides, only index 3 gives "Get Started"; indexes 0 to 2 give "Next".
            Title = CurrentSlideIndex == Slides.Length - 1 ? "Get Started" : "Next";
            return Task.CompletedTask;
        }

        private Task NextAsync()
        {
            if (CurrentSlideIndex < Slides.Length - 1)
            {
                CurrentSlideIndex++;
                // Called here as well, so the text is right after Next even without a swipe event.
                return PositionChangedAsync();
            }

            // Reached only from the last slide, and the push to WelcomePage sets ClearHistory.
            return _navigationService.PushAsync<WelcomePage>(new NavigationOptions { ClearHistory = true });
        }
    }
}
