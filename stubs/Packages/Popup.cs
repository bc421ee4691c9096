// Stand-in for Rg.Plugins.Popup (not served here): a popup page and the stack of popups that the
// phone shows on top of the main page. Written from the app's calls only.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage { }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public static class PopupNavigation
    {
        static readonly List<PopupPage> _stack = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack => _stack;

        public static Task PushAsync(PopupPage page)
        {
            _stack.Add(page);
            return Task.CompletedTask;
        }

        public static Task PopAllAsync()
        {
            _stack.Clear();
            return Task.CompletedTask;
        }
    }
}
