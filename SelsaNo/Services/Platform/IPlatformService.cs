namespace SelsaNo.Services.Platform
{
    public interface IPlatformService
    {
        /// <summary>
        /// Closes the application.
        /// </summary>
        void Quit();
    }
}
