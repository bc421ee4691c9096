// Stand-in for the phone (there is none here): it starts the app as a phone does, shows the page
// on top as text, and takes typed taps and entries, one command a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CalroRo.Mobile;
using Plugin.Connectivity;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace CalroRo.Phone
{
    public class Phone
    {
        public const string Commands = "commands: type N TEXT | tap N | back | menu | answer TEXT | network off | network on | pick PATH | quit";
        static readonly object Subscriber = new object();

        readonly MainLoop _loop = new MainLoop();
        readonly StringBuilder _output = new StringBuilder();
        readonly List<object> _numbered = new List<object>();
        AlertArguments _alert;
        ActionSheetArguments _actionSheet;
        Page _shown;

        public Phone(string propertiesFile = "properties.json")
        {
            SynchronizationContext.SetSynchronizationContext(_loop);
            var platform = new PhonePlatform(_loop, uri => _output.AppendLine("open: " + uri));
            Device.PlatformServices = platform;
            Device.Info = new PhoneDeviceInfo();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            DependencyService.RegisterSingleton<IDeserializer>(platform);
            PhonePlatform.PropertiesFile = propertiesFile;
            // A new phone: network on, no popup, nothing to pick in the gallery.
            CrossConnectivity.Current = new Connectivity();
            PopupNavigation.PopAllAsync();
            CrossMedia.Current.NextPick = null;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) => _alert = args);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) => _actionSheet = args);
        }

        public App App { get; private set; }

        /// <summary>Starts the app, online or not, and gives the first screen.</summary>
        public string Start(bool online = true)
        {
            CrossConnectivity.Current.IsConnected = online;
            App = new App();
            App.SendStart();
            return Settle();
        }

        /// <summary>Runs one typed command and gives what the screen shows once the app is done.</summary>
        public string Do(string command)
        {
            var words = command.Trim().Split(' ', 3);
            var rest = command.Trim().Split(' ', 2).Skip(1).FirstOrDefault() ?? "";
            switch (words[0])
            {
                case "type" when words.Length == 3 && Numbered(words[1]) is Entry entry:
                    entry.Text = words[2];
                    break;
                case "tap" when words.Length == 2:
                    Tap(Numbered(words[1]));
                    break;
                case "back" when _actionSheet != null:
                    // Back on an action sheet dismisses it without a choice.
                    var sheet = _actionSheet;
                    _actionSheet = null;
                    sheet.SetResult(null);
                    break;
                case "back":
                    App.MainPage.SendBackButtonPressed();
                    break;
                case "menu":
                    if (OnScreen().OfType<MasterDetailPage>().FirstOrDefault() is MasterDetailPage root)
                        root.IsPresented = true;
                    break;
                case "answer":
                    Answer(rest);
                    break;
                case "network" when rest == "on" || rest == "off":
                    CrossConnectivity.Current.IsConnected = rest == "on";
                    break;
                case "pick" when rest != "":
                    CrossMedia.Current.NextPick = Path.GetFullPath(rest);
                    break;
                case "quit":
                    App.SendSleep();
                    _loop.RunUntilIdle(() => false, TimeSpan.FromSeconds(5));
                    return "bye";
                default:
                    return "? " + Commands;
            }
            return Settle();
        }

        void Tap(object target)
        {
            switch (target)
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    break;
                case CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    break;
                case (SelectableItemsView list, object item):
                    list.SelectedItem = item;
                    break;
                default:
                    _output.AppendLine("nothing to tap there");
                    break;
            }
        }

        void Answer(string text)
        {
            if (_alert != null && (text == _alert.Accept || text == _alert.Cancel))
            {
                var alert = _alert;
                _alert = null;
                alert.SetResult(text == alert.Accept);
            }
            else if (_actionSheet != null && (text == _actionSheet.Cancel || text == _actionSheet.Destruction || _actionSheet.Buttons.Contains(text)))
            {
                var sheet = _actionSheet;
                _actionSheet = null;
                sheet.SetResult(text);
            }
            else
                _output.AppendLine("no such answer");
        }

        object Numbered(string number)
            => int.TryParse(number, out var n) && n >= 1 && n <= _numbered.Count ? _numbered[n - 1] : null;

        // Runs the app's work to its end, sends Appearing to a page that comes on top, and prints.
        string Settle()
        {
            while (true)
            {
                if (!_loop.RunUntilIdle(WaitsForUser, TimeSpan.FromSeconds(30)))
                    _output.AppendLine("(the app is still busy)");
                var top = OnScreen().Last();
                if (top == _shown)
                    break;
                _shown?.SendDisappearing();
                _shown = top;
                top.SendAppearing();
            }
            var screen = _output + Render(_shown);
            _output.Clear();
            return screen;
        }

        bool WaitsForUser()
        {
            foreach (var page in OnScreen())
                page.IsPlatformEnabled = true;
            return _alert != null || _actionSheet != null;
        }

        // The pages on screen, from the main page to the one on top.
        IEnumerable<Page> OnScreen()
        {
            var page = App.MainPage;
            while (page != null)
            {
                yield return page;
                page = page is NavigationPage navigation ? navigation.CurrentPage
                    : page is MasterDetailPage root ? (root.IsPresented ? root.Master : root.Detail)
                    : null;
            }
            foreach (var popup in PopupNavigation.PopupStack)
                yield return popup;
        }

        string Render(Page page)
        {
            _numbered.Clear();
            var text = new StringBuilder();
            text.AppendLine("== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + " ==");
            Walk(page, text);
            if (_alert != null)
                text.AppendLine($"!! {_alert.Title}: {_alert.Message}  answers: {string.Join(" / ", new[] { _alert.Accept, _alert.Cancel }.Where(a => a != null))}");
            if (_actionSheet != null)
                text.AppendLine($"!! {_actionSheet.Title}  answers: {string.Join(" / ", _actionSheet.Buttons.Append(_actionSheet.Destruction).Append(_actionSheet.Cancel).Where(a => a != null))}");
            return text.ToString();
        }

        void Walk(Element element, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    text.AppendLine(label.Text);
                    break;
                case Image image:
                    text.AppendLine("image: " + Describe(image.Source));
                    break;
                case Entry entry:
                    text.AppendLine($"[{Number(entry)}] {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                    break;
                case Button button:
                    text.AppendLine($"[{Number(button)}] ({button.Text})");
                    break;
                case CheckBox checkBox:
                    text.Append($"[{Number(checkBox)}] [{(checkBox.IsChecked ? "x" : " ")}] ");
                    break;
                case ActivityIndicator busy when busy.IsRunning:
                    text.AppendLine("(busy...)");
                    break;
                case Map map:
                    if (map.VisibleRegion != null)
                        text.AppendLine($"map: centre {map.VisibleRegion.Center.Latitude}, {map.VisibleRegion.Center.Longitude}, radius {map.VisibleRegion.Radius.Meters / 1000} km");
                    foreach (var pin in map.Pins)
                        text.AppendLine($"pin: {pin.Label}, {pin.Address} ({pin.Position.Latitude}, {pin.Position.Longitude})");
                    break;
                case SelectableItemsView list:
                    var columns = (list.ItemsLayout as GridItemsLayout)?.Span ?? 1;
                    var cells = (list.ItemsSource ?? new object[0]).Cast<object>()
                        .Select(item => $"[{Number((list, item))}] {Cell(list, item)}").ToList();
                    for (var row = 0; row < cells.Count; row += columns)
                        text.AppendLine(string.Join("  |  ", cells.Skip(row).Take(columns)));
                    break;
                default:
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        Walk(child, text);
                    break;
            }
        }

        // A list item as its ItemTemplate shows it: its labels and images on one line.
        string Cell(ItemsView list, object item)
        {
            var view = (View)list.ItemTemplate.CreateContent();
            view.BindingContext = item;
            var text = new StringBuilder();
            Walk(view, text);
            return text.ToString().Trim().Replace(Environment.NewLine, ", ");
        }

        int Number(object target)
        {
            _numbered.Add(target);
            return _numbered.Count;
        }

        static string Describe(ImageSource source)
        {
            switch (source)
            {
                case UriImageSource uri: return uri.Uri.ToString();
                case FileImageSource file: return file.File;
                case StreamImageSource stream:
                    using (var data = stream.Stream(CancellationToken.None).GetAwaiter().GetResult())
                        return $"picture of {data.Length} bytes";
                default: return "none";
            }
        }
    }
}
