/*
 * Builds pages by type and gives access to the app's root page. CreatePage makes a T through its
 * public parameterless constructor, then passes navigationData to the page's view model when its
 * BindingContext is a ViewModel.
 */
using SelsaNo.ViewModels;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SelsaNo.Services.Pages
{
    public class PageService : IPageService
    {
        public Page MainPage
        {
            get => Application.Current.MainPage;
            set => Application.Current.MainPage = value;
        }

        public T CreatePage<T>(object navigationData = null) where T : Page
        {
            // Create page's instance and assing navigationData
            var page = Activator.CreateInstance<T>();
            var viewModel = page.BindingContext as ViewModel;

            viewModel?.Initialize(navigationData);
            // Return the desired type of page
            return page;
        }
    }
}
