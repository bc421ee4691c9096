/*
 * Popup page whose content comes entirely from its XAML layout.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace CalroRo.Mobile.Views
{
    public partial class ConnectionPopUp : PopupPage
    {
        public ConnectionPopUp() => InitializeComponent();
    }
}
