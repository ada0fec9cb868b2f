/*
 * Opens a category by pushing CategoryPage through the navigation service, passing the selected
 * Category as navigation data for that page to read.
 */
using System.Windows.Input;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services.Navigation;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.ViewModels
{
    public class CategoriesViewModel : ViewModel
    {
        public ICommand ViewCategoryCommand { get; }

        public CategoriesViewModel()
        {
            ViewCategoryCommand = new AsyncCommand<Category>(category =>
                _navigationService.PushAsync<CategoryPage>(new NavigationOptions { Data = category }));
        }
    }
}
