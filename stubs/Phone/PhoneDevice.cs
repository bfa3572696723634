// The phone stand-in: starts the app as its platform project would and shows the top popup or
// page as text, a number for each view; typed commands stand for touch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MemberShip.Barcode;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace Phone
{
    public class PhoneDevice
    {
        /// <summary>
        /// The screen size is fixed here at 360 by 740 units, while on a device it comes from the
        /// display.
        /// </summary>
        public const int ScreenWidth = 360, ScreenHeight = 740;

        static readonly BindablePropertyKey IsFocusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        readonly MainThread _main;
        readonly ServerCalls _calls = new ServerCalls();
        readonly List<object> _alerts = new List<object>();
        readonly Dictionary<object, View> _itemViews = new Dictionary<object, View>();
        Page _shown;
        readonly HashSet<VisualElement> _hooked = new HashSet<VisualElement>();
        VisualElement _dialog;

        public MemberShip.App App { get; private set; }

        /// <summary>The views on screen, in the order Screen numbers them (1 is the first).</summary>
        public List<(object Element, string Text)> Items { get; } = new List<(object, string)>();

        /// <summary>Alerts and action sheets waiting for an answer, oldest first.</summary>
        public IReadOnlyList<object> Alerts => _alerts;

        public PhoneDevice()
        {
            _main = new MainThread();
            _main.Enter();
            Device.PlatformServices = new PlatformServices(_main);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => _alerts.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => _alerts.Add(a));
        }

        /// <summary>The phone's push token, kept across launches and logouts beside the preferences.</summary>
        static string TokenFile => Path.Combine(FileSystem.AppDataDirectory, "push-token");

        /// <summary>
        /// Starts the app as a phone does on launch: a new process, App created, OnStart sent, and on
        /// the first launch the phone's push token issued.
        /// </summary>
        public void Start()
        {
            _main.Enter();
            var quiet = DateTime.UtcNow.AddMilliseconds(300);
            while (DateTime.UtcNow < quiet)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    // On a phone a new process starts with no popups. Here the popup stack lives
                    // on, so Start keeps popping until it has stayed empty for 300 ms.
                    PopupNavigation.Instance.PopAsync();
                    quiet = DateTime.UtcNow.AddMilliseconds(300);
                }
                _main.Run(20);
            }
            var token = File.Exists(TokenFile) ? File.ReadAllText(TokenFile) : null;
            CrossFirebasePushNotification.Current = new FirebasePushNotificationManager(token);
            _main.Clear();
            _alerts.Clear();
            _shown = null;
            MemberShip.App.ScreenWidth = ScreenWidth;
            MemberShip.App.ScreenHeight = ScreenHeight;
            App = new MemberShip.App();
            App.SendStart();
            if (token == null)
                IssueToken();
            else
                Settle();
        }

        /// <summary>The messaging service issues the phone a new push token and tells the app.</summary>
        public void IssueToken()
        {
            _main.Enter();
            // The token is a new GUID made on the spot, not one issued by the Firebase messaging
            // service.
            var token = Guid.NewGuid().ToString("N");
            File.WriteAllText(TokenFile, token);
            CrossFirebasePushNotification.Current.SendTokenRefresh(token);
            Settle();
        }

        public void Sleep()
        {
            _main.Enter();
            App.SendSleep();
            Settle();
        }

        public void Resume()
        {
            _main.Enter();
            App.SendResume();
            Settle();
        }

        /// <summary>Runs the main thread until the app is idle and has its server's replies (10 s at most), then lays out the screen.</summary>
        public void Settle(int ms = 300)
        {
            _main.Enter();
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            var latest = end.AddSeconds(10);
            do
            {
                Refresh();
                _main.Pump(30, 10000);
            }
            while (DateTime.UtcNow < end || _calls.Busy && DateTime.UtcNow < latest);
            Refresh();
        }

        /// <summary>Runs the main thread until done() holds or timeoutMs pass.</summary>
        public bool WaitFor(Func<bool> done, int timeoutMs = 10000)
        {
            _main.Enter();
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                Refresh();
                if (done())
                    return true;
                _main.Run(200);
            }
            Refresh();
            return done();
        }

        public Page TopPage
        {
            get
            {
                var page = App?.MainPage;
                while (page is NavigationPage nav && nav.CurrentPage != null)
                    page = nav.CurrentPage;
                return page;
            }
        }

        public Page Top => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? TopPage;

        void Refresh()
        {
            var pages = new List<Page>();
            if (App?.MainPage != null)
            {
                pages.Add(App.MainPage);
                pages.AddRange(App.MainPage.Navigation.NavigationStack);
            }
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            foreach (var page in pages)
                page.IsPlatformEnabled = true;
            var top = TopPage;
            if (top != _shown)
            {
                _shown?.SendDisappearing();
                _shown = top;
                if (top != null)
                {
                    // Each page is laid out over the whole screen, with no room kept for a status
                    // bar or navigation bar as on a device.
                    top.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
                    App.MainPage.SendAppearing();
                    top.SendAppearing();
                }
            }
        }

        /// <summary>The screen as text: the top popup or page, its views numbered, then any alert.</summary>
        public string Screen()
        {
            _main.Enter();
            Items.Clear();
            var top = Top;
            var sb = new StringBuilder();
            if (top != null)
            {
                sb.AppendLine("=== " + (top.Title ?? top.GetType().Name) + (top is Rg.Plugins.Popup.Pages.PopupPage ? " (popup)" : "") + " ===");
                Walk(sb, NavigationPage.GetTitleView(top), 0);
                foreach (var item in top.ToolbarItems)
                    Add(sb, 0, item, "[" + item.Text + "]");
                if (top is ContentPage content)
                    Walk(sb, content.Content, 0);
            }
            Hook(top);
            if (_dialog != null)
                Add(sb, 0, _dialog, "*** dialog: " + Describe(_dialog));
            foreach (var alert in _alerts)
            {
                if (alert is AlertArguments a)
                    sb.AppendLine("*** " + a.Title + ": " + a.Message + "  <" + string.Join("/", new[] { a.Accept, a.Cancel }.Where(x => x != null)) + ">");
                else if (alert is ActionSheetArguments s)
                    sb.AppendLine("*** " + s.Title + "  <" + string.Join("/", s.Buttons.Concat(new[] { s.Cancel }).Where(x => x != null)) + ">");
            }
            return sb.ToString();
        }

        /// <summary>A picker asked for focus opens its dialog, as on a phone, even when it is hidden.</summary>
        void Hook(Element element)
        {
            if ((element is Picker || element is DatePicker) && _hooked.Add((VisualElement)element))
                ((VisualElement)element).FocusChangeRequested += (s, a) =>
                {
                    a.Result = a.Focus;
                    _dialog = a.Focus ? (VisualElement)s : null;
                };
            if (element != null)
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Hook(child);
        }

        static string Describe(VisualElement element)
        {
            if (element is DatePicker date)
                return "<" + date.Date.ToString("yyyy-MM-dd") + ">";
            var picker = (Picker)element;
            var options = picker.Items.Select((s, i) => i + ":" + s);
            return "<" + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : picker.Title) + "> " + string.Join(", ", options);
        }

        void Add(StringBuilder sb, int depth, object element, string text)
        {
            Items.Add((element, text));
            sb.Append(new string(' ', depth * 2)).Append(Items.Count).Append(". ").AppendLine(text);
        }

        void Walk(StringBuilder sb, Element element, int depth)
        {
            if (element is VisualElement ve && !ve.IsVisible)
                return;
            switch (element)
            {
                case null:
                    return;
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                        Add(sb, depth, label, text.Trim());
                    else if (label.GestureRecognizers.Count > 0)
                        Add(sb, depth, label, "(   )");
                    return;
                case Button button:
                    Add(sb, depth, button, "[" + button.Text + "]");
                    return;
                case ImageButton imageButton:
                    Add(sb, depth, imageButton, "[image button" + Name(imageButton.Source) + "]");
                    return;
                case InputView input:
                    var value = input is Entry e && e.IsPassword && !string.IsNullOrEmpty(e.Text) ? new string('*', e.Text.Length) : input.Text;
                    Add(sb, depth, input, "{" + value + "}" + (string.IsNullOrEmpty(input.Placeholder) ? "" : " (" + input.Placeholder + ")"));
                    return;
                case CheckBox check:
                    Add(sb, depth, check, check.IsChecked ? "[x]" : "[ ]");
                    return;
                case Switch toggle:
                    Add(sb, depth, toggle, toggle.IsToggled ? "(on)" : "(off)");
                    return;
                case Picker _:
                case DatePicker _:
                    Add(sb, depth, element, Describe((VisualElement)element));
                    return;
                case ZXingBarcodeImageView barcode:
                    Add(sb, depth, barcode, "[" + barcode.BarcodeFormat + " " + barcode.BarcodeValue + "]");
                    return;
                case BarcodeView camera:
                    Add(sb, depth, camera, "[camera" + (camera.IsAnalyzing ? ", scanning" : "") + "]");
                    return;
                case Image image:
                    if (Tappable(image) != null)
                        Add(sb, depth, image, "[image" + Name(image.Source) + "]");
                    return;
                case ListView list:
                    var cells = list.TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        Add(sb, depth, (list, i, cell), "row " + (i + 1) + ":");
                        if (cell is ViewCell viewCell)
                            Walk(sb, viewCell.View, depth + 1);
                        else if (cell is TextCell textCell)
                            sb.AppendLine(new string(' ', depth * 2 + 2) + textCell.Text + " " + textCell.Detail);
                    }
                    if (cells.Count == 0 && list.Footer is View footer)
                        Walk(sb, footer, depth);
                    return;
                case CollectionView collection:
                    var items = (collection.ItemsSource ?? new object[0]).Cast<object>().ToList();
                    if (items.Count == 0 && collection.EmptyView != null)
                    {
                        if (collection.EmptyView is View emptyView)
                            Walk(sb, emptyView, depth);
                        else
                            Add(sb, depth, collection, collection.EmptyView.ToString());
                    }
                    for (int i = 0; i < items.Count; i++)
                    {
                        Add(sb, depth, (collection, items[i]), "item " + (i + 1) + ":");
                        Walk(sb, ItemView(collection, items[i]), depth + 1);
                    }
                    return;
                case ContentView view:
                    Walk(sb, view.Content, depth);
                    return;
                case ScrollView scroll:
                    Walk(sb, scroll.Content, depth);
                    return;
                case Layout layout:
                    foreach (var child in layout.Children)
                        Walk(sb, child, depth);
                    return;
            }
        }

        /// <summary>" " and an image's file, URL or resource (name.png), else nothing.</summary>
        static string Name(ImageSource source)
        {
            var name = source is FileImageSource file ? file.File
                : source is UriImageSource uri ? uri.Uri?.ToString()
                : source is StreamImageSource stream ? Resource(stream.Stream)
                : null;
            return name == null ? "" : " " + name;
        }

        /// <summary>ImageSource.FromResource keeps the resource's name only in the lambdas it makes.</summary>
        static string Resource(Delegate lambda)
        {
            var target = lambda?.Target;
            foreach (var field in target?.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ?? new FieldInfo[0])
            {
                var value = field.GetValue(target);
                if (value is string resource)
                    return string.Join(".", resource.Split('.').TakeLast(2));
                if (value is Delegate inner && Resource(inner) is string name)
                    return name;
            }
            return null;
        }

        View ItemView(ItemsView owner, object item)
        {
            if (!_itemViews.TryGetValue(item, out var view))
            {
                var template = owner.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, owner) : owner.ItemTemplate;
                view = template == null ? new Label { Text = item.ToString() } : (View)template.CreateContent();
                view.Parent = owner;
                view.BindingContext = item;
                _itemViews[item] = view;
            }
            return view;
        }

        /// <summary>The element or the nearest of its parents that has a tap recognizer.</summary>
        static View Tappable(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return view;
            return null;
        }

        object Item(int n)
        {
            _main.Enter();
            Screen();
            if (n < 1 || n > Items.Count)
                throw new ArgumentException("no view " + n + " on screen");
            return Items[n - 1].Element;
        }

        /// <summary>The number of the first view on screen whose text contains text.</summary>
        public int Find(string text)
        {
            Screen();
            int i = Items.FindIndex(x => x.Text.Contains(text));
            if (i < 0)
                throw new ArgumentException("'" + text + "' is not on screen:\n" + Screen());
            return i + 1;
        }

        public void Tap(int n)
        {
            switch (Item(n))
            {
                case Button button:
                    // Only the click is sent; a touch on a device also raises Pressed and Released
                    // first.
                    button.SendClicked();
                    break;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    break;
                case CheckBox check:
                    // The state flips even on a disabled control, which a touch on a phone would
                    // not change.
                    check.IsChecked = !check.IsChecked;
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case ToolbarItem toolbar:
                    ((IMenuItemController)toolbar).Activate();
                    break;
                case ValueTuple<ListView, int, Cell> row:
                    row.Item1.NotifyRowTapped(row.Item2, row.Item3);
                    break;
                case ValueTuple<CollectionView, object> item:
                    // The item is selected directly, whatever SelectionMode says; on a device, a
                    // tap under SelectionMode None selects nothing.
                    item.Item1.SelectedItem = item.Item2;
                    break;
                case Element element:
                    var target = Tappable(element) ?? throw new ArgumentException("view " + n + " does not respond to a tap");
                    target.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(target);
                    break;
            }
            Settle();
        }

        public void Type(int n, string text)
        {
            var input = Item(n) as InputView ?? throw new ArgumentException("view " + n + " takes no text");
            ((IElementController)input).SetValueFromRenderer(IsFocusedKey, true);
            // The whole text arrives in one change and Completed follows at once. Typing on a
            // phone changes Text with each key and completes only on the return key.
            input.Text = text;
            (input as Entry)?.SendCompleted();
            (input as SearchBar)?.OnSearchButtonPressed();
            ((IElementController)input).SetValueFromRenderer(IsFocusedKey, false);
            Settle();
        }

        /// <summary>Picks option i of a picker, or the date yyyy-MM-dd of a date picker.</summary>
        public void Pick(int n, string value)
        {
            switch (Item(n))
            {
                case Picker picker:
                    picker.SelectedIndex = int.Parse(value);
                    break;
                case DatePicker date:
                    date.Date = DateTime.Parse(value);
                    break;
                default:
                    throw new ArgumentException("view " + n + " is no picker");
            }
            _dialog = null;
            Settle();
        }

        public void Back()
        {
            _main.Enter();
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
            }
            else
            {
                // Whether the page handled the back press is ignored; on Android an unhandled
                // press would close the activity, but here the app stays.
                App.MainPage.SendBackButtonPressed();
            }
            Settle();
        }

        /// <summary>The camera on screen sees a barcode holding code.</summary>
        public void Scan(string code)
        {
            Screen();
            var camera = Items.Select(x => x.Element).OfType<BarcodeView>().FirstOrDefault()
                ?? throw new ArgumentException("no camera on screen");
            // The result always names CODE_128 and carries no raw bytes or result points, whatever
            // kind of code a camera would have read.
            camera.SendBarcodeDetected(new ZXing.Result(code, null, null, ZXing.BarcodeFormat.CODE_128));
            Settle();
        }

        /// <summary>A notification carrying data is tapped.</summary>
        public void Push(IDictionary<string, object> data)
        {
            _main.Enter();
            CrossFirebasePushNotification.Current.SendOpened(data);
            Settle();
        }

        /// <summary>Answers the oldest alert: ok, cancel, or a button's text.</summary>
        public void Answer(string answer)
        {
            _main.Enter();
            if (_alerts.Count == 0)
                throw new InvalidOperationException("no alert is showing");
            var alert = _alerts[0];
            _alerts.RemoveAt(0);
            if (alert is AlertArguments a)
                a.SetResult(a.Accept != null && (answer == "ok" || answer == a.Accept));
            else if (alert is ActionSheetArguments s)
                s.SetResult(answer == "cancel" ? s.Cancel : answer);
            Settle();
        }
    }
}
