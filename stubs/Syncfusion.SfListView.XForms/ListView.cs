// Stand-in for Syncfusion.SfListView.XForms (Syncfusion.ListView.XForms): SfListView and its layout managers.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { None, Height, DynamicHeight }
    public enum SelectionMode { None, Single, Multiple }
    public enum Orientation { Vertical, Horizontal }

    public abstract class LayoutBase : BindableObject
    {
    }

    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 1;
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
    }

    // Builds its views as a renderer would: the header from HeaderTemplate, one view per item of ItemsSource
    // from ItemTemplate (kept in step with the collection by BindableLayout), then the footer, in a ScrollView.
    // While ItemTapped has handlers, a tap on an item's view raises it with that item.
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null);
        public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty HeaderTemplateProperty = Create(nameof(HeaderTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty FooterTemplateProperty = Create(nameof(FooterTemplate), typeof(DataTemplate), null);
        /// <summary>
        /// AutoFitMode only decides whether SizeItem sets a fixed size. Height and DynamicHeight
        /// are treated the same: the item keeps its own measured size and is not re-measured later,
        /// as the real control does for DynamicHeight.
        /// </summary>
        public static readonly BindableProperty AutoFitModeProperty = Create(nameof(AutoFitMode), typeof(AutoFitMode), AutoFitMode.None);
        /// <summary>
        /// Nothing reads SelectionMode, so this stub never selects or highlights an item. The real
        /// SfListView selects the tapped item when the mode is Single or Multiple.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), typeof(SelectionMode), SelectionMode.Single);
        public static readonly BindableProperty OrientationProperty = Create(nameof(Orientation), typeof(Orientation), Orientation.Vertical);
        public static readonly BindableProperty ItemSizeProperty = Create(nameof(ItemSize), typeof(double), 48d);
        public static readonly BindableProperty IsScrollBarVisibleProperty = Create(nameof(IsScrollBarVisible), typeof(bool), true);
        public static readonly BindableProperty LayoutManagerProperty = Create(nameof(LayoutManager), typeof(LayoutBase), null);

        static BindableProperty Create(string name, System.Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(SfListView), defaultValue, propertyChanged: (b, o, n) => ((SfListView)b).Update());

        readonly ScrollView scroll = new ScrollView();
        readonly StackLayout stack = new StackLayout { Spacing = 0 };
        Layout<View> items;
        View header, footer;
        DataTemplate headerTemplate, footerTemplate;
        bool itemsHorizontal;
        int itemsSpan;

        public SfListView()
        {
            scroll.Content = stack;
            Content = scroll;
            Update();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public LayoutBase LayoutManager { get => (LayoutBase)GetValue(LayoutManagerProperty); set => SetValue(LayoutManagerProperty, value); }

        EventHandler<ItemTappedEventArgs> itemTapped;
        public event EventHandler<ItemTappedEventArgs> ItemTapped
        {
            add { itemTapped += value; Update(); }
            remove { itemTapped -= value; }
        }

        void Update()
        {
            var horizontal = Orientation == Orientation.Horizontal;
            // Only GridLayout.SpanCount is read here. The items are laid out in a plain
            // StackLayout or FlexLayout that builds every view at once, unlike the real control,
            // which virtualizes its items.
            var span = LayoutManager is GridLayout grid && grid.SpanCount > 1 ? grid.SpanCount : 1;
            if (items == null || horizontal != itemsHorizontal || span != itemsSpan)
            {
                if (items != null)
                    stack.Children.Remove(items);
                items = span > 1
                    ? new FlexLayout { Wrap = FlexWrap.Wrap, Direction = horizontal ? FlexDirection.Column : FlexDirection.Row }
                    : (Layout<View>)new StackLayout { Spacing = 0, Orientation = horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical };
                items.ChildAdded += (s, e) => SizeItem((View)e.Element);
                stack.Children.Insert(header == null ? 0 : 1, items);
                (itemsHorizontal, itemsSpan) = (horizontal, span);
            }
            BindableLayout.SetItemTemplate(items, ItemTemplate);
            BindableLayout.SetItemsSource(items, ItemsSource);
            foreach (var item in items.Children)
                SizeItem(item);

            if (HeaderTemplate != headerTemplate)
            {
                if (header != null)
                    stack.Children.Remove(header);
                headerTemplate = HeaderTemplate;
                header = (View)headerTemplate?.CreateContent();
                if (header != null)
                    stack.Children.Insert(0, header);
            }
            if (FooterTemplate != footerTemplate)
            {
                if (footer != null)
                    stack.Children.Remove(footer);
                footerTemplate = FooterTemplate;
                footer = (View)footerTemplate?.CreateContent();
                if (footer != null)
                    stack.Children.Add(footer);
            }

            stack.Orientation = horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
            scroll.Orientation = horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
            scroll.VerticalScrollBarVisibility = scroll.HorizontalScrollBarVisibility = IsScrollBarVisible ? ScrollBarVisibility.Default : ScrollBarVisibility.Never;
        }

        // Fixed-size items unless AutoFitMode sizes them; grid layouts share the row between SpanCount items; taps raise ItemTapped.
        void SizeItem(View item)
        {
            if (itemTapped != null && !item.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                item.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => itemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item.BindingContext })) });
            if (itemsSpan > 1)
                FlexLayout.SetBasis(item, new FlexBasis(1f / itemsSpan, true));
            if (AutoFitMode != AutoFitMode.None)
                return;
            if (itemsHorizontal)
                item.WidthRequest = ItemSize;
            else
                item.HeightRequest = ItemSize;
        }
    }
}
