using Syncfusion.SfRating.XForms;

namespace SelsaNo.Controls
{
    /// <summary>
    /// The app's star rating.
    /// </summary>
    public class RatingEx : SfRating
    {
    }
}
