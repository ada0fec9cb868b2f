using System;

namespace SelsaNo.Services
{
    /// <summary>
    /// Gives the app's code the services that App registers.
    /// </summary>
    public static class ServiceProvider
    {
        private static IServiceProvider _provider;

        /// <summary>
        /// Sets the provider that App builds from its registrations.
        /// </summary>
        public static void Init(IServiceProvider provider)
        {
            _provider = provider;
        }

        public static T GetService<T>()
        {
            return (T)GetService(typeof(T));
        }

        /// <summary>
        /// Null when the type is not registered or no provider has been set yet.
        /// </summary>
        public static object GetService(Type serviceType)
        {
            return _provider?.GetService(serviceType);
        }
    }
}
