using System;
using System.Collections.Generic;
using SelsaNo.ViewModels;
using Xamarin.Forms;

namespace SelsaNo.Pages
{
    /// <summary>
    /// The customer's home: the Home, Orders, Favorites and Account tabs, one shown at a time,
    /// switched by the tab bar or by the "GoToTab" message (its int is the tab's index).
    /// </summary>
    public partial class MainPage : Page
    {
        private readonly Tab[] _tabs;
        private readonly HashSet<Tab> _startedTabs = new HashSet<Tab>();
        private int _shownTab;
        private bool _started;

        public MainPage()
        {
            InitializeComponent();
            _tabs = new Tab[] { _homeTab, _ordersTab, _favoritesTab, _accountTab };

            MessagingCenter.Subscribe<object, int>(this, "GoToTab", (sender, index) => ShowTab(index));
        }

        protected override void OnStart()
        {
            base.OnStart();
            _started = true;
            ShowTab(_shownTab);
        }

        private void TabButton_Clicked(object sender, EventArgs e)
        {
            ShowTab(_tabBar.Children.IndexOf((View)sender));
        }

        /// <summary>
        /// Shows the tab at <paramref name="index"/>; a tab's view model starts the first time
        /// its tab is shown.
        /// </summary>
        private void ShowTab(int index)
        {
            _shownTab = index;
            for (var i = 0; i < _tabs.Length; i++)
                _tabs[i].IsVisible = i == index;

            if (_started && _startedTabs.Add(_tabs[index]))
                (_tabs[index].BindingContext as ViewModel)?.OnStart();
        }
    }
}
