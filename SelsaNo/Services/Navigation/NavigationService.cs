using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using SelsaNo.Pages;
using SelsaNo.Services.Pages;
using SelsaNo.Services.Platform;

namespace SelsaNo.Services.Navigation {
    /// <summary>
    /// Provides a way to navigate between different pages.
    /// </summary>
    /// <remarks>Initializes a new instance of the <see cref="NavigationService"/> class.</remarks>
    /// <param name="platformService">Used to invoke platform specific functionality.</param>
    /// <param name="pageService">Used to create and manage pages.</param>
    public class NavigationService : INavigationService {
        private readonly IPlatformService _platformService;
        private readonly IPageService _pageService;

        public NavigationService(IPlatformService platformService, IPageService pageService) {
            _platformService = platformService;
            _pageService = pageService;
        }

        /// <summary>
        /// Creates a brand new navigation stack.
        /// </summary>
        public void Initialize()
        {
            // The start page depends only on which keys exist in Application.Current.Properties,
            // not on their values. Without "IxterelSufix" it is WelcomePage. With it,
            // "OperatorManager" takes precedence over "SesionStart", and if neither key exists the
            // page is Pages.MainPage.
            if (Application.Current.Properties.ContainsKey("IxterelSufix"))
            {
                if (Application.Current.Properties.ContainsKey("OperatorManager"))
                {
                    _pageService.MainPage = new NavigationPage(_pageService.CreatePage<MachineListPage>());
                }
                else

                if (Application.Current.Properties.ContainsKey("SesionStart"))
                {
                    _pageService.MainPage = new NavigationPage(_pageService.CreatePage<MarketLoginPage>());
                }
                else
                {
                    _pageService.MainPage = new NavigationPage(_pageService.CreatePage<SelsaNo.Pages.MainPage>());
                }
                
            }
            else
            {
                _pageService.MainPage = new NavigationPage(_pageService.CreatePage<WelcomePage>());
            }
                
        }

        /// <summary>
        /// Pushes a new page onto the navigation stack.
        /// </summary>
        /// <typeparam name="T">The type of page to push onto the navigation stack.</typeparam>
        /// <param name="options">Options to configure the push operation or leave as it is.</param>
        public async Task PushAsync<T>(NavigationOptions? options = null) where T : SelsaNo.Pages.Page {
            // Null options create the page with null data and leave the rest of the stack
            // untouched.
            var page = _pageService.CreatePage<T>(options?.Data);
            var navigation = _pageService.MainPage.Navigation;
            // Pages are removed only after this push completes. At that point the new page is on
            // top and is never among those removed.
            await navigation.PushAsync(page);

            // Take into account navigation options if present
            if (options != null) {
                // ClearHistory takes precedence when both flags are set. Replace alone removes
                // just the page directly below the new one.
                if (options.ClearHistory) {
                    // Remove all the pages from the navigation stack, except the first one
                    for (int i = navigation.NavigationStack.Count - 2; i >= 0; i--) {
                        // Indexes run from Count-2 down to 0, so every page below the pushed page
                        // is removed. For example, a stack of 4 removes indexes 2, 1 and 0.
                        // Walking downward keeps the lower indexes valid while pages are removed.
                        var pageToRemove = navigation.NavigationStack[i];
                        navigation.RemovePage(pageToRemove);
                    }
                }
                else if (options.Replace) {
                    // Remove the previous page from the stack
                    // so we replace it with the new one
                    navigation.RemovePage(navigation.NavigationStack[^2]);
                }
            }
        }

        /// <summary>
        /// Pops the top page from the navigation stack.
        /// </summary>
        /// <remarks>If the navigation stack contains one page (root page), the current application will be closed instead.</remarks>
        public async Task PopAsync() {
            var navigation = _pageService.MainPage.Navigation;
            // A lone root page cannot be popped, so the app quits through the platform service
            // instead.
            if (navigation.NavigationStack.Count > 1) {
                await navigation.PopAsync();
            }
            else {
                _platformService.Quit();
            }
        }

        /// <summary>
        /// Pops all but the root page off the navigation stack.
        /// </summary>
        public async Task PopToRootAsync() {
            var navigation = _pageService.MainPage.Navigation;
            // With only the root page on the stack there is nothing to pop, and the call does
            // nothing.
            if (navigation.NavigationStack.Count > 1) {
                await navigation.PopToRootAsync();
            }
        }
    }
}
