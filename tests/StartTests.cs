/*
 * Checks which page the app opens at start and how the no-network popup comes and goes. A
 * remembered login survives quit because the next Start reuses the same properties file. The
 * network commands switch connectivity while the app runs.
 */
using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace CalroRo.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void Online_start_shows_the_login_page_and_after_a_remembered_login_the_home_page()
        {
            var email = NewAccount();
            Assert.Contains("== Connexion ==", Start());
            var login = Assert.IsType<LoginPage>(((NavigationPage)Phone.App.MainPage).CurrentPage);
            Assert.IsType<LoginPageModel>(login.BindingContext);

            LogIn(email, "secret");
            Do("quit");
            Assert.Contains("JARDINAGE", Start());
            // After a remembered login the MasterDetailPage is the main page itself, not inside a
            // NavigationPage.
            Assert.IsAssignableFrom<MasterDetailPage>(Phone.App.MainPage);
        }

        [Fact]
        public void Offline_start_shows_the_popup_until_the_network_is_back()
        {
            Assert.Contains("Pas de connexion internet", Start(online: false));
            // Offline at start, the popup itself is the main page.
            Assert.IsType<ConnectionPopUp>(Phone.App.MainPage);
            Assert.Contains("== Connexion ==", Do("network on"));
        }

        [Fact]
        public void Going_offline_covers_the_page_until_the_network_is_back()
        {
            Start();
            Do("tap 6", "type 1 Martin");
            Assert.Contains("Pas de connexion internet", Do("network off"));
            Assert.IsType<ConnectionPopUp>(Assert.Single(PopupNavigation.PopupStack));
            // Going offline pushes the popup over the registration page, which keeps the typed
            // name; network on pops it.
            Assert.Contains("== Inscription ==\n[1] Nom: Martin", Do("network on"));
            Assert.Empty(PopupNavigation.PopupStack);
        }
    }
}
