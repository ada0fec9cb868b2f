namespace SelsaNo.ViewModels
{
    public enum LoadStatus
    {
        Loading,
        Success
    }
}
