using Syncfusion.XForms.Buttons;

namespace SelsaNo.Controls
{
    /// <summary>
    /// The app's switch, styled once for every page.
    /// </summary>
    public class SwitchEx : SfSwitch
    {
    }
}
