/*
 * Covers the pages reached after login: the home grid of rubriques, a rubrique's detail, the side
 * menu, the profile editor, sign-out and the contact map. SignIn makes a new account, starts the
 * app with fresh properties and logs in, so every test begins on the home page. Expected image
 * URLs are built from ApiUri, the address AppTest gives the app through CALRORO_API.
 */
using System;
using System.IO;
using System.Linq;
using CalroRo.Mobile.Global;
using Xamarin.Forms;
using Xunit;

namespace CalroRo.Tests
{
    public class SignedInTests : AppTest
    {
        string SignIn(bool remember = true)
        {
            var email = NewAccount();
            Start();
            return LogIn(email, "secret", remember);
        }

        [Fact]
        public void Home_shows_the_rubriques_in_two_columns_and_opens_the_one_tapped()
        {
            var home = SignIn(remember: false);
            // Two rubriques per row, split by "  |  ", and the third starts the next row.
            Assert.Contains($"[1] image: {ApiUri}images/jardinage.jpg, JARDINAGE  |  [2] image: {ApiUri}images/bricolage.jpg, BRICOLAGE\n[3]", home);
            Assert.Contains("== BRICOLAGE ==", Do("tap 2"));
            Assert.Contains("Une erreur est survenue", WithApiDown("menu", "tap 1"));
            // Once the failed reload is dismissed, the home page shows no rubriques at all.
            Assert.Equal("== Acceuil ==\n", Do("answer OK"));
        }

        [Fact]
        public void Rubrique_detail_shows_its_photos_and_calls_its_number()
        {
            SignIn();
            var detail = Do("tap 3");
            Assert.Contains($"[1] image: {ApiUri}images/nettoyage-1.jpg, Terrasses", detail);
            Assert.Contains("Vitres", detail);
            // Item 3 on the detail page is the phone number; tapping it passes a tel: URI to the
            // platform's open action.
            Assert.StartsWith("open: tel:0590000003\n", Do("tap 3"));
        }

        [Fact]
        public void Side_menu_shows_the_chosen_page_as_the_detail()
        {
            SignIn();
            var menu = Do("menu");
            Assert.Contains("Jean\nDupont\n[1] Acceuil\n[2] Profile\n[3] Contact\n[4] Déconnexion", menu);
            Assert.Contains("== Profile ==", Do("tap 2"));
            Assert.Contains("== Contact ==", Do("menu", "tap 3"));
            Assert.Contains("JARDINAGE", Do("menu", "tap 1"));
            // The root is a MasterDetailPage inside a NavigationPage; after a menu choice the menu
            // is closed.
            var root = (MasterDetailPage)((NavigationPage)Phone.App.MainPage).CurrentPage;
            Assert.False(root.IsPresented);
        }

        [Fact]
        public void Profile_saves_the_fields_and_uploads_the_picture_picked()
        {
            SignIn();
            Do("menu", "tap 2", "type 2 Martin", "type 3 Paul", "type 5 0690999999");
            // Item 1 shows the current picture; with nothing picked it is the 67-byte default.
            Assert.Contains("picture of 67 bytes", Do("tap 1"));
            Do("tap 6");
            Assert.Equal("Martin", Property("name"));
            Assert.Contains("Une erreur est survenue", WithApiDown("type 2 Durand", "tap 6"));
            Assert.Contains("Cet email est déjà utilisé", Do("answer OK", "type 4 " + NewAccount(), "tap 6"));
            // Neither the failed save nor the rejected e-mail changed the stored name.
            Assert.Equal("Martin", Property("name"));
            Do("answer OK", "type 2 Martin", "type 4 " + Property("email"));

            var picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            // The default picture plus 8 zero bytes gives 67 + 8 = 75 bytes, so the size tells the
            // new picture from the default.
            File.WriteAllBytes(picture, Convert.FromBase64String(SharedData.DefaultUserPicture).Concat(new byte[8]).ToArray());
            Assert.Contains("picture of 75 bytes", Do("pick " + picture, "tap 1"));
            Assert.Contains("picture of 75 bytes", Do("menu"));

            var email = (string)Property("email");
            // Item 7 of the profile signs out; logging back in reads the saved values, picture
            // included, from the server.
            Do("menu", "tap 2", "tap 7");
            LogIn(email, "secret");
            Assert.Equal(("Martin", "Paul", "0690999999"), (Property("name"), Property("prenom"), Property("telephone")));
            Assert.Equal(75, Convert.FromBase64String((string)Property("ImageUser")).Length);
        }

        [Fact]
        public void Sign_out_from_the_menu_or_the_profile_forgets_the_session()
        {
            SignIn();
            Assert.Contains("== Connexion ==", Do("menu", "tap 4"));
            Assert.Null(Property("token"));
            // The e-mail is still stored after sign-out, which the next LogIn reuses.
            Assert.Null(Property("checked"));

            LogIn((string)Property("email"), "secret");
            Assert.Contains("== Connexion ==", Do("menu", "tap 2", "tap 7"));
            Assert.Null(Property("contact_id"));
            Do("quit");
            // A new start with the same properties file opens the login page, as no session was
            // remembered.
            Assert.Contains("== Connexion ==", Start());
        }

        [Fact]
        public void Contact_centres_the_map_on_the_workshop_with_its_pin()
        {
            SignIn();
            var contact = Do("menu", "tap 3");
            Assert.Contains("map: centre 16.26067, -61.594928, radius 3 km", contact);
            // The map is centred on the pin's own coordinates.
            Assert.Contains("pin: Atelier Vert Example, 1 rue de l'Exemple, 00000  (16.26067, -61.594928)", contact);
        }
    }
}
