// Stand-in for Xamarin.CommunityToolkit (UI.Views): StateLayout with StateView/LayoutState, and Expander.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum LayoutState { None, Loading, Success, Empty }

    public class StateView : ContentView
    {
        public static readonly BindableProperty StateKeyProperty =
            BindableProperty.Create(nameof(StateKey), typeof(LayoutState), typeof(StateView), LayoutState.None);

        public LayoutState StateKey { get => (LayoutState)GetValue(StateKeyProperty); set => SetValue(StateKeyProperty, value); }
    }

    // A layout whose CurrentState has a StateView shows that view in place of its own children;
    // in any other state (None, or one without a StateView) it shows its own children.
    public static class StateLayout
    {
        public static readonly BindableProperty StateViewsProperty = BindableProperty.CreateAttached("StateViews", typeof(IList<StateView>), typeof(StateLayout), null,
            defaultValueCreator: b =>
            {
                var views = new ObservableCollection<StateView>();
                views.CollectionChanged += (s, e) => Update(b);
                return views;
            });

        public static readonly BindableProperty CurrentStateProperty = BindableProperty.CreateAttached("CurrentState", typeof(LayoutState), typeof(StateLayout), LayoutState.None,
            propertyChanged: (b, o, n) => Update(b));

        /// <summary>
        /// Nothing reads AnimateStateChanges, so state views are swapped in at once. The toolkit's
        /// StateLayout fades them in when this is true.
        /// </summary>
        public static readonly BindableProperty AnimateStateChangesProperty = BindableProperty.CreateAttached("AnimateStateChanges", typeof(bool), typeof(StateLayout), true);

        static readonly BindableProperty ControllerProperty = BindableProperty.CreateAttached("Controller", typeof(Controller), typeof(StateLayout), null,
            defaultValueCreator: b => new Controller());

        public static IList<StateView> GetStateViews(BindableObject b) => (IList<StateView>)b.GetValue(StateViewsProperty);
        public static void SetStateViews(BindableObject b, IList<StateView> value) => b.SetValue(StateViewsProperty, value);
        public static LayoutState GetCurrentState(BindableObject b) => (LayoutState)b.GetValue(CurrentStateProperty);
        public static void SetCurrentState(BindableObject b, LayoutState value) => b.SetValue(CurrentStateProperty, value);
        public static bool GetAnimateStateChanges(BindableObject b) => (bool)b.GetValue(AnimateStateChangesProperty);
        public static void SetAnimateStateChanges(BindableObject b, bool value) => b.SetValue(AnimateStateChangesProperty, value);

        static void Update(BindableObject b)
        {
            if (!(b is Layout<View> layout))
                return;
            var state = GetCurrentState(b);
            var view = state == LayoutState.None ? null : GetStateViews(b).FirstOrDefault(v => v.StateKey == state);
            ((Controller)b.GetValue(ControllerProperty)).Show(layout, view);
        }

        class Controller
        {
            List<View> ownChildren;
            StateView shown;

            public void Show(Layout<View> layout, StateView view)
            {
                if (view == shown)
                    return;
                if (shown == null)
                    ownChildren = layout.Children.ToList();
                layout.Children.Clear();
                if (view != null)
                    layout.Children.Add(view);
                else
                    foreach (var child in ownChildren)
                        layout.Children.Add(child);
                shown = view;
            }
        }
    }

    // Header on top, Content below it, shown only while IsExpanded; tapping the header toggles IsExpanded and raises Tapped.
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null,
            propertyChanged: (b, o, n) => ((Expander)b).OnHeaderChanged((View)o, (View)n));
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null,
            propertyChanged: (b, o, n) => ((Expander)b).OnContentChanged((View)o, (View)n));
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Expander)b).UpdateContentVisibility());
        /// <summary>
        /// AnimationLength and AnimationEasing are stored but never used. UpdateContentVisibility
        /// shows or hides Content at once, while the toolkit's Expander animates the content's
        /// height with them.
        /// </summary>
        public static readonly BindableProperty AnimationLengthProperty = BindableProperty.Create(nameof(AnimationLength), typeof(uint), typeof(Expander), 250u);
        public static readonly BindableProperty AnimationEasingProperty = BindableProperty.Create(nameof(AnimationEasing), typeof(Easing), typeof(Expander), null);

        readonly TapGestureRecognizer headerTap = new TapGestureRecognizer();

        public Expander()
        {
            Spacing = 0;
            headerTap.Tapped += (s, e) =>
            {
                IsExpanded = !IsExpanded;
                Tapped?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler Tapped;

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public uint AnimationLength { get => (uint)GetValue(AnimationLengthProperty); set => SetValue(AnimationLengthProperty, value); }
        public Easing AnimationEasing { get => (Easing)GetValue(AnimationEasingProperty); set => SetValue(AnimationEasingProperty, value); }

        void OnHeaderChanged(View oldHeader, View newHeader)
        {
            if (oldHeader != null)
            {
                oldHeader.GestureRecognizers.Remove(headerTap);
                Children.Remove(oldHeader);
            }
            if (newHeader != null)
            {
                newHeader.GestureRecognizers.Add(headerTap);
                Children.Insert(0, newHeader);
            }
        }

        void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
                Children.Remove(oldContent);
            if (newContent != null)
                Children.Add(newContent);
            UpdateContentVisibility();
        }

        void UpdateContentVisibility()
        {
            if (Content != null)
                Content.IsVisible = IsExpanded;
        }
    }
}
