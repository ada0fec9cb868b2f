/*
 * The stages of a screen's product load. None is the default before any load.
 */
namespace SelsaNo.ViewModels
{
    public enum LoadStatus
    {
        None,
        Loading,
        Success
    }
}
