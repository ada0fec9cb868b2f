using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SelsaNo.Models
{
    public class Category
    {
        /// <summary>
        /// Every category of the store's products. The home screen adds each category it finds
        /// among the products it loads.
        /// </summary>
        public static ObservableCollection<Category> All { get; } = new ObservableCollection<Category>();

        public string Name { get; set; }

        public string ItemImage { get; set; }

        public Color BackgroundColor { get; set; }
    }
}
