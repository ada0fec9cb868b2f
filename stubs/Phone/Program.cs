// Stand-in for the phone and its Xamarin.Forms platform, which can't be had here. It installs a headless platform
// (Platform.cs), creates the app's App and starts it as a platform does, shows the pages it is given (appearing,
// IsPlatformEnabled, laid out to the screen's size, alerts), and stands in for the screen and the finger: each line read from stdin is a user action,
// and after each it prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using PopupPageType = Rg.Plugins.Popup.Pages.PopupPage;

namespace Phone
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            // The phone's language: the host's, or English (US) where the host names none.
            if (CultureInfo.CurrentCulture.Name == "")
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            var loop = new MainLoop();
            var phone = new Phone(loop);
            Device.PlatformServices = new PlatformServices(loop, () => loop.Post(phone.Quit));
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new PhoneDeviceInfo();
            Ticker.SetDefault(new PhoneTicker(loop));
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            loop.WatchRequests();
            loop.AfterEach = phone.Refresh;
            loop.Post(phone.Start);
            new Thread(phone.ReadInput) { IsBackground = true }.Start();
            loop.Run();
        }
    }

    /// <summary>One node of what the screen shows: an element (or a part of one) with its text and what a finger on it does.</summary>
    class Node
    {
        public Element Element;
        public string Line, Name, Text;
        public Action Tap;
        public Action<string> Type;
    }

    public class Phone
    {
        readonly MainLoop _loop;
        Application _app;
        List<Page> _shown = new List<Page>();
        readonly List<object> _alerts = new List<object>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        public Phone(MainLoop loop) => _loop = loop;

        /// <summary>Creates the app and starts it, as a platform's LoadApplication and OnStart do.</summary>
        public void Start()
        {
            // Alerts and action sheets from any page are not drawn as dialogs: they are printed
            // and stay open until a later input line answers them.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Open(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Open(args));
            _app = new SelsaNo.App();
            Application.SetCurrentApplication(_app);
            _app.SendStart();
        }

        /// <summary>Ends the app as the phone does: the app goes to sleep (and saves its properties), then the program ends.</summary>
        public async void Quit()
        {
            if (_app != null) await _app.SendSleepAsync();
            Console.WriteLine("(the app has quit)");
            Console.Out.Flush();
            Environment.Exit(0);
        }

        void Open(object alert)
        {
            _alerts.Add(alert);
            Console.WriteLine(AlertText(alert));
        }

        static string AlertText(object alert) => alert switch
        {
            AlertArguments a => $"[alert] {a.Title}: {a.Message} [{string.Join(" / ", new[] { a.Accept, a.Cancel }.Where(b => b != null))}]",
            ActionSheetArguments s => $"[action sheet] {s.Title}: [{string.Join(" / ", new[] { s.Destruction }.Concat(s.Buttons ?? new string[0]).Append(s.Cancel).Where(b => b != null))}]",
            _ => "",
        };

        void Answer(object alert, string button)
        {
            _alerts.Remove(alert);
            if (alert is AlertArguments a) a.SetResult(button != null && button == a.Accept);
            else ((ActionSheetArguments)alert).SetResult(button);
        }

        // ---- the screen: which pages are shown ----

        static IReadOnlyList<Page> ModalStack => Application.Current?.MainPage?.Navigation.ModalStack ?? new List<Page>();

        static IEnumerable<Page> Chain(Page page)
        {
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage ?? (page as FlyoutPage)?.Detail)
                yield return page;
        }

        /// <summary>The pages on screen: the top modal page (or the main page) with its current pages, and the popups over them.</summary>
        List<Page> ShownPages() => Chain(ModalStack.LastOrDefault() ?? Application.Current?.MainPage)
            .Concat(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack).ToList();

        /// <summary>After each piece of main-thread work: pages that left the screen disappear, pages that came on it appear and are laid out.</summary>
        public void Refresh()
        {
            if (Application.Current == null) return;
            var shown = ShownPages();
            foreach (var page in Enumerable.Reverse(_shown).Except(shown)) page.SendDisappearing();
            // A page coming on screen is enabled, gets Appearing and is laid out at the fixed
            // scaled screen size all at once after a work item, not as a renderer attaches it on a
            // phone. Pages leaving get Disappearing, popups and deepest pages first.
            foreach (var page in shown.Except(_shown)) { page.IsPlatformEnabled = true; page.SendAppearing(); page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize)); }
            _shown = shown;
        }

        // ---- the screen: what a page shows ----

        List<Node> Nodes()
        {
            var nodes = new List<Node>();
            var chain = ShownPages();
            var top = chain.Last();
            var kind = top is PopupPageType ? " (popup)" : ModalStack.Contains(chain[0]) ? " (modal)" : "";
            nodes.Add(new Node { Element = top, Line = $"== {top.GetType().Name}{kind}{(string.IsNullOrEmpty(top.Title) ? "" : ": " + top.Title)} ==" });
            if (!(top is PopupPageType))
                foreach (var page in chain)
                {
                    if (page is TabbedPage tabs)
                        foreach (var tab in tabs.Children)
                            nodes.Add(new Node { Element = tab, Text = tab.Title, Line = $"Tab: {tab.Title}{(tab == tabs.CurrentPage ? " *" : "")}", Tap = () => tabs.CurrentPage = tab });
                    foreach (var item in page.ToolbarItems)
                        nodes.Add(new Node { Element = item, Name = string.IsNullOrEmpty(item.StyleId) ? null : item.StyleId, Text = item.Text, Line = "ToolbarItem" + (string.IsNullOrEmpty(item.StyleId) ? "" : " #" + item.StyleId) + ": " + item.Text, Tap = item.IsEnabled ? ((IMenuItemController)item).Activate : null });
                }
            Walk(top, 0, nodes);
            return nodes;
        }

        void Walk(Element e, int depth, List<Node> nodes)
        {
            if (e is VisualElement v && !v.IsVisible) return;
            var node = Describe(e);
            if (node != null)
            {
                node.Element = e;
                node.Line = new string(' ', 2 * depth) + e.GetType().Name + (node.Name != null ? " #" + node.Name : "")
                    + (node.Text != null ? ": " + node.Text : "") + (node.Tap != null && !(e is Button || e is ImageButton || e is Switch || e is CheckBox) ? " [tap]" : "");
                nodes.Add(node);
                depth++;
            }
            foreach (var child in Children(e, depth, nodes)) Walk(child, depth, nodes);
        }

        /// <summary>The children an element shows; list views get theirs built from their templates, as a renderer does.</summary>
        IEnumerable<Element> Children(Element e, int depth, List<Node> nodes)
        {
            switch (e)
            {
                case ListView list:
                    for (var i = 0; i < list.TemplatedItems.Count; i++)
                    {
                        var cell = list.TemplatedItems[i];
                        var index = i;
                        nodes.Add(new Node { Element = cell, Line = new string(' ', 2 * depth) + $"- item {i}" + CellText(cell), Text = CellText(cell).TrimStart(':', ' '), Tap = () => list.NotifyRowTapped(index, cell) });
                        if (cell is ViewCell viewCell) Walk(viewCell.View, depth + 1, nodes);
                    }
                    return new Element[0];
                case ItemsView items:
                    return ItemViews(items, depth, nodes);
                case SwipeView swipe:
                    // The row, then the swipe items a swipe reveals beside it; a touch anywhere on a swipe item invokes it.
                    foreach (var child in ((IElementController)e).LogicalChildren) Walk(child, depth, nodes);
                    foreach (var item in new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.Where(s => s != null).SelectMany(s => s))
                        if (item is SwipeItem swipeItem && swipeItem.IsVisible)
                            nodes.Add(new Node { Element = swipeItem, Text = swipeItem.Text, Line = new string(' ', 2 * depth) + "SwipeItem: " + swipeItem.Text, Tap = swipeItem.OnInvoked });
                        else if (item is SwipeItemView swipeItemView && swipeItemView.IsVisible)
                        {
                            var name = string.IsNullOrEmpty(swipeItemView.StyleId) ? null : swipeItemView.StyleId;
                            nodes.Add(new Node { Element = swipeItemView, Name = name, Line = new string(' ', 2 * depth) + "SwipeItemView" + (name != null ? " #" + name : "") + " [tap]", Tap = swipeItemView.OnInvoked });
                            Walk(swipeItemView.Content, depth + 1, nodes);
                        }
                    return new Element[0];
                case Picker picker when picker.IsEnabled:
                    // The picker's items, as its dialog lists them once it is tapped.
                    nodes.AddRange(picker.Items.Select((text, i) => new Node { Element = picker, Text = text, Tap = () => picker.SelectedIndex = i }));
                    return new Element[0];
                default:
                    return ((IElementController)e).LogicalChildren;
            }
        }

        static string CellText(Cell cell) => cell switch
        {
            TextCell t => ": " + t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " / " + t.Detail),
            SwitchCell s => ": " + s.Text + (s.On ? " [on]" : " [off]"),
            EntryCell c => ": " + c.Label + " " + c.Text,
            _ => "",
        };

        IEnumerable<Element> ItemViews(ItemsView items, int depth, List<Node> nodes)
        {
            var views = _itemViews.GetOrCreateValue(items);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            if (items is StructuredItemsView structured) Extra(structured.Header, "Header", items, depth, nodes);
            if (source.Count == 0) Extra(items.EmptyView, "EmptyView", items, depth, nodes);
            for (var i = 0; i < source.Count; i++)
            {
                var item = source[i];
                if (!seen.Add(item) || !views.TryGetValue(item, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    var content = template?.CreateContent();
                    view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    items.AddLogicalChild(view);
                    views[item] = view;
                }
                var index = i;
                var current = items is CarouselView carousel && carousel.Position == i ? " *" : "";
                nodes.Add(new Node { Element = view, Line = new string(' ', 2 * depth) + $"- item {i}{current}", Tap = ItemTap(items, item, index) });
                Walk(view, depth + 1, nodes);
            }
            foreach (var stale in views.Where(p => !seen.Contains(p.Key)).ToList()) { items.RemoveLogicalChild(stale.Value); views.Remove(stale.Key); }
            if (items is StructuredItemsView footer) Extra(footer.Footer, "Footer", items, depth, nodes);
            return new Element[0];
        }

        void Extra(object content, string what, ItemsView items, int depth, List<Node> nodes)
        {
            if (content is string text) nodes.Add(new Node { Element = items, Text = text, Line = new string(' ', 2 * depth) + what + ": " + text });
            else if (content is View view)
            {
                if (view.Parent == null) items.AddLogicalChild(view);
                Walk(view, depth, nodes);
            }
        }

        /// <summary>What a tap on a list item does: selects it, as the control does (a carousel scrolls to it).</summary>
        static Action ItemTap(ItemsView items, object item, int index)
        {
            switch (items)
            {
                case CarouselView carousel: return () => carousel.Position = index;
                case SelectableItemsView s when s.SelectionMode == SelectionMode.Single: return () => s.SelectedItem = item;
                case SelectableItemsView s when s.SelectionMode == SelectionMode.Multiple:
                    return () => { if (!s.SelectedItems.Remove(item)) s.SelectedItems.Add(item); };
                default: return null;
            }
        }

        /// <summary>The node of an element that shows something, is named or can be tapped; null for plain layouts.</summary>
        static Node Describe(Element e)
        {
            var node = new Node { Name = string.IsNullOrEmpty(e.StyleId) ? null : e.StyleId };
            switch (e)
            {
                case Label label:
                    node.Text = Visible(label.FormattedText?.ToString() ?? label.Text);
                    break;
                case Button button:
                    node.Text = Visible(button.Text);
                    // A tap calls SendClicked alone, where a touch on a phone's button also raises
                    // Pressed and Released around Clicked.
                    if (button.IsEnabled) node.Tap = button.SendClicked;
                    break;
                case ImageButton imageButton:
                    node.Text = (imageButton.Source as FileImageSource)?.File;
                    if (imageButton.IsEnabled) node.Tap = imageButton.SendClicked;
                    break;
                case InputView input when input is Entry || input is Editor || input is SearchBar:
                    var shown = input is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? new string('•', input.Text.Length) : input.Text;
                    node.Text = string.IsNullOrEmpty(shown) ? $"({input.Placeholder})" : shown;
                    // Typing sets the whole Text in one step and then raises Completed for an
                    // Entry, where a phone's keyboard changes Text key by key and raises Completed
                    // only on its return key.
                    if (input.IsEnabled && !input.IsReadOnly) node.Type = text => { input.Text = text; (input as Entry)?.SendCompleted(); };
                    break;
                case Switch toggle:
                    node.Text = toggle.IsToggled ? "on" : "off";
                    if (toggle.IsEnabled) node.Tap = () => toggle.IsToggled = !toggle.IsToggled;
                    break;
                case CheckBox check:
                    node.Text = check.IsChecked ? "checked" : "unchecked";
                    if (check.IsEnabled) node.Tap = () => check.IsChecked = !check.IsChecked;
                    break;
                case Picker picker:
                    node.Text = (picker.Title != null ? picker.Title + " " : "") + "[" + string.Join(", ", picker.Items.Select((t, i) => i == picker.SelectedIndex ? "*" + t + "*" : t)) + "]";
                    break;
                case DatePicker date:
                    var format = date.Format ?? "d";
                    node.Text = date.Date.ToString(format);
                    if (date.IsEnabled) node.Type = text =>
                    {
                        // The date is typed as text in the picker's Format (short date "d" when
                        // none is set) under the current culture, not chosen in a calendar dialog;
                        // text that does not parse leaves Date as it was.
                        if (DateTime.TryParseExact(text, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out var picked)) date.Date = picked;
                        else Console.WriteLine($"\"{text}\" is not a date in the form {format}.");
                    };
                    break;
                case Image image:
                    node.Text = (image.Source as FileImageSource)?.File ?? (image.Source as UriImageSource)?.Uri?.ToString();
                    break;
            }
            if (node.Tap == null && e is View view && view.IsEnabled)
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                // One tap raises every tap recognizer on the view, with no regard to
                // NumberOfTapsRequired, where a phone fires only those whose tap count was met.
                if (taps.Count > 0) node.Tap = () => taps.ForEach(t => t.SendTapped(view));
            }
            return node.Text != null || node.Name != null || node.Tap != null || node.Type != null ? node : null;
        }

        /// <summary>Text as a person sees it: icon-font glyphs (private use characters) are not letters.</summary>
        static string Visible(string text)
        {
            if (text == null) return null;
            var visible = new string(text.Where(c => c < '\uE000' || c > '\uF8FF').ToArray()).Trim();
            return visible == "" ? null : visible;
        }

        // ---- the user ----

        /// <summary>Reads one action a line, hands it to the main thread, waits until the app is idle and prints the screen.</summary>
        public void ReadInput()
        {
            _loop.WaitIdle();
            _loop.Send(_ => Show(), null);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "") continue;
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                _loop.Post(() => Do(line));
                _loop.WaitIdle();
                _loop.Send(_ => Show(), null);
            }
            _loop.Post(Quit);
        }

        void Do(string line)
        {
            var parts = line.Split(' ', 2);
            var verb = parts[0];
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            var alert = _alerts.LastOrDefault();
            if (alert != null && verb != "show" && verb != "quit")
            {
                var buttons = alert is AlertArguments a ? new[] { a.Accept, a.Cancel } : new[] { ((ActionSheetArguments)alert).Destruction, ((ActionSheetArguments)alert).Cancel }.Concat(((ActionSheetArguments)alert).Buttons ?? new string[0]);
                if (verb == "yes" && alert is AlertArguments yes) Answer(alert, yes.Accept ?? yes.Cancel);
                else if (verb == "no" || verb == "back") Answer(alert, (alert as AlertArguments)?.Cancel ?? ((ActionSheetArguments)alert).Cancel);
                else if (verb == "tap" && buttons.Contains(arg)) Answer(alert, arg);
                else Console.WriteLine("An alert is open: answer it with yes, no or tap BUTTON.");
                return;
            }
            switch (verb)
            {
                case "show": break;
                case "tap": Tap(arg); break;
                case "type": Type(arg); break;
                case "scan": Scan(arg); break;
                case "back": Back(); break;
                case "quit": Quit(); break;
                case "yes": case "no": Console.WriteLine("No alert is open."); break;
                default: Console.WriteLine("Commands: show, type NAME TEXT, tap NAME-or-TEXT, scan TEXT, back, yes, no, quit (A > B: the first B after A)."); break;
            }
        }

        void Show()
        {
            if (Application.Current?.MainPage == null) { Console.WriteLine("(the screen is empty)"); return; }
            foreach (var node in Nodes().Where(n => n.Line != null)) Console.WriteLine(node.Line);
            foreach (var alert in _alerts) Console.WriteLine(AlertText(alert));
            Console.Out.Flush();
        }

        /// <summary>A finger on what is named or shows the text: the control itself, the nearest tappable control around it,
        /// or the one tappable control in the group the text labels (an icon tile and its caption).</summary>
        void Tap(string what)
        {
            var nodes = Nodes();
            var tappable = nodes.Where(n => n.Tap != null).ToList();
            Action TapOf(Node n)
            {
                if (n.Tap != null) return n.Tap;
                var around = Ancestors(n.Element).Select(a => tappable.FirstOrDefault(t => t.Element == a)).FirstOrDefault(t => t != null);
                if (around != null) return around.Tap;
                for (var e = n.Element.Parent; e != null && !(e is Page); e = e.Parent)
                {
                    var inside = tappable.Where(t => t.Element == e || Ancestors(t.Element).Contains(e)).Take(2).ToList();
                    if (inside.Count > 0) return inside.Count == 1 || inside[0].Element == e ? inside[0].Tap : null;
                }
                return null;
            }
            var candidates = After(nodes, ref what);
            var found = new Func<Node, bool>[] { n => n.Name == what, n => n.Text == what, n => string.Equals(n.Text, what, StringComparison.OrdinalIgnoreCase) }
                .Select(match => candidates.Where(match).Select(TapOf).FirstOrDefault(t => t != null)).FirstOrDefault(t => t != null);
            if (found != null) found();
            else Console.WriteLine($"Nothing to tap shows \"{what}\".");
        }

        void Type(string arg)
        {
            var nodes = After(Nodes(), ref arg).Where(n => n.Type != null).ToList();
            var words = arg.Split(' ');
            for (var k = words.Length; k >= 1; k--)
            {
                var name = string.Join(" ", words.Take(k));
                var field = nodes.FirstOrDefault(n => n.Name == name || ((n.Element as InputView)?.Placeholder ?? (n.Element as SelsaNo.Controls.DatePickerEx)?.Placeholder) == name)
                    ?? nodes.FirstOrDefault(n => Ancestors(n.Element).Any(a => a.StyleId == name));
                if (field != null) { field.Type(string.Join(" ", words.Skip(k))); return; }
            }
            Console.WriteLine($"No field to type in is named \"{words[0]}\".");
        }

        /// <summary>"A &gt; B" names the first B shown after A (the + of one list item, say), and chains
        /// ("☆ &gt; ☆ &gt; ☆" is the third star); the nodes after the last anchor.</summary>
        static List<Node> After(List<Node> nodes, ref string what)
        {
            for (var split = what.IndexOf(" > ", StringComparison.Ordinal); split >= 0; split = what.IndexOf(" > ", StringComparison.Ordinal))
            {
                var anchor = what.Substring(0, split);
                what = what.Substring(split + 3).Trim();
                var at = nodes.FindIndex(n => n.Name == anchor || n.Text == anchor);
                nodes = at < 0 ? new List<Node>() : nodes.Skip(at + 1).ToList();
            }
            return nodes;
        }

        static IEnumerable<Element> Ancestors(Element e)
        {
            for (e = e.Parent; e != null && !(e is Page); e = e.Parent) yield return e;
        }

        /// <summary>The camera sees a code: the open scanner page gets it as a scan result.</summary>
        void Scan(string text)
        {
            var scanner = ShownPages().OfType<ZXing.Net.Mobile.Forms.ZXingScannerPage>().LastOrDefault();
            if (scanner == null) { Console.WriteLine("No scanner is open."); return; }
            var handler = typeof(ZXing.Net.Mobile.Forms.ZXingScannerPage).GetField("OnScanResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(scanner) as Delegate;
            // No camera is used: the text goes, as a QR code result, to whatever delegate the page
            // holds in its non-public OnScanResult field; when that field is absent or unset,
            // nothing happens.
            handler?.DynamicInvoke(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE));
        }

        /// <summary>The hardware back button: the top page may handle it, else the popup, modal page or page is popped, or the app quits.</summary>
        void Back()
        {
            var popup = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null) { if (!popup.SendBackButtonPressed()) Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true); return; }
            var modal = ModalStack.LastOrDefault();
            if (modal != null) { if (!modal.SendBackButtonPressed()) Application.Current.MainPage.Navigation.PopModalAsync(); return; }
            // Where Android would close the app's activity on an unhandled back at the main page,
            // here the app gets its sleep and the whole program ends.
            if (!Application.Current.MainPage.SendBackButtonPressed()) Quit();
        }
    }
}
