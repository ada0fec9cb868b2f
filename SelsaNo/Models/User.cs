using Xamarin.Forms;

namespace SelsaNo.Models
{
    public class User
    {
        public string Name { get; set; }

        public ImageSource ProfilePicture { get; set; }
    }
}
