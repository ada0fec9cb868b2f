using System;

namespace SelsaNo.Services.Navigation {
    /// <summary>
    /// Defines options used when navigating between pages.
    /// </summary>
    public class NavigationOptions {
        /// <summary>
        /// Gets or sets the data is passed from a page to the next one.
        /// </summary>
        public Object? Data { get; set; }

        /// <summary>
        /// Gets or sets whether the current page should be replace when pushing a new one.
        /// </summary>
        public bool Replace { get; set; }

        /// <summary>
        /// Gets or sets whether pop all and remove previous pages.
        /// </summary>
        public bool ClearHistory { get; set; }
    }
}
