using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SelsaNo.Controls
{
    /// <summary>
    /// A SwipeView that can be closed from a view model through the item it shows.
    /// </summary>
    public class SwipeViewEx : SwipeView
    {
        private static readonly List<WeakReference<SwipeViewEx>> _views = new List<WeakReference<SwipeViewEx>>();

        public SwipeViewEx()
        {
            _views.Add(new WeakReference<SwipeViewEx>(this));
        }

        /// <summary>
        /// Closes the swipe view whose BindingContext is <paramref name="item"/>.
        /// </summary>
        public static void Close(object item)
        {
            _views.RemoveAll(reference => !reference.TryGetTarget(out _));
            foreach (var reference in _views.ToArray())
            {
                if (reference.TryGetTarget(out var view) && Equals(view.BindingContext, item))
                    view.Close();
            }
        }
    }
}
