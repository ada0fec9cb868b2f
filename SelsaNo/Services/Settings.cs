using System;

namespace SelsaNo.Services
{
    /// <summary>
    /// The hosts the app talks to. Each is read from an environment variable; its default is the URL
    /// as the app has it written.
    /// </summary>
    public static class Settings
    {
        public static string AppServerUrl => Get("SELSANO_APP_SERVER_URL", "https://www.app-server.example");

        public static string ShopBackendUrl => Get("SELSANO_SHOP_BACKEND_URL", "https://api.shopbackend.example");

        public static string ShopUrl => Get("SELSANO_SHOP_URL", "https://www.shop.example/");

        private static string Get(string name, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
