using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using SelsaNo.ViewModels;

namespace SelsaNo.Pages
{
    public enum StatusBarStyle
    {
        Default,
        LightContent,
        DarkContent
    }

    /// <summary>
    /// Base page: hands its life cycle and the back button to its view model.
    /// </summary>
    public class Page : ContentPage
    {
        public static readonly BindableProperty StatusBarStyleProperty = BindableProperty.Create(
            nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(Page), StatusBarStyle.Default);

        public static readonly BindableProperty WindowSoftInputModeAdjustProperty = BindableProperty.Create(
            nameof(WindowSoftInputModeAdjust), typeof(WindowSoftInputModeAdjust), typeof(Page), WindowSoftInputModeAdjust.Pan);

        private bool _started;

        public Page()
        {
            // A page with a ControlTemplate hands its BindingContext to no child, so toolbar items
            // added after the view model (by the XAML, or by code) get it here.
            ((INotifyCollectionChanged)ToolbarItems).CollectionChanged += (sender, e) =>
            {
                foreach (ToolbarItem item in e.NewItems ?? new ToolbarItem[0])
                    SetInheritedBindingContext(item, BindingContext);
            };
        }

        public ViewModel ViewModel => BindingContext as ViewModel;

        public StatusBarStyle StatusBarStyle
        {
            get => (StatusBarStyle)GetValue(StatusBarStyleProperty);
            set => SetValue(StatusBarStyleProperty, value);
        }

        public WindowSoftInputModeAdjust WindowSoftInputModeAdjust
        {
            get => (WindowSoftInputModeAdjust)GetValue(WindowSoftInputModeAdjustProperty);
            set => SetValue(WindowSoftInputModeAdjustProperty, value);
        }

        protected virtual void OnStart()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_started)
                return;
            _started = true;
            OnStart();
            ViewModel?.OnStart();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel?.OnStop();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Removed from its navigation stack without disappearing (history cleared).
            if (Parent == null)
                ViewModel?.OnStop();
        }

        protected override bool OnBackButtonPressed()
        {
            return ViewModel?.OnBackButtonPressed() == true || base.OnBackButtonPressed();
        }
    }
}
