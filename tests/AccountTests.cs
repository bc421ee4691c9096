/*
 * Drives the login, registration, forgotten-password, activation-code and new-password pages
 * through phone commands. Each test first makes an account through the API, with a new e-mail, and
 * only then starts the app. The tests dismiss every alert with an answer command before going on.
 * WithApiDown stops the API only for the commands it is given, so the generic error alert is
 * reached without leaving the server off for later steps.
 */
using CalroRo.Mobile.Global;
using Xunit;

namespace CalroRo.Tests
{
    public class AccountTests : AppTest
    {
        [Fact]
        public void Log_in_checks_the_fields_and_the_password_then_stores_the_profile()
        {
            var email = NewAccount();
            Start();
            // Button 4 (the one LogIn taps) with both fields empty gives the missing-fields alert,
            // whose button reads Ok, not OK.
            Assert.Contains("Veuillez remplir tous les champs", Do("tap 4"));
            Do("answer Ok");
            Assert.Contains("Email ou mot de passe incorrect", LogIn(email, "wrong"));
            Do("answer OK");
            // Only the password field is retyped; the e-mail left in field 1 by the wrong-password
            // attempt is still there, so the request is sent and fails.
            Assert.Contains("Une erreur est survenue", WithApiDown("type 2 secret", "tap 4"));
            Do("answer OK");

            Assert.Contains("JARDINAGE", LogIn(email, "secret"));
            Assert.Equal("Dupont", Property("name"));
            Assert.Equal("Jean", Property("prenom"));
            Assert.Equal("0690112233", Property("telephone"));
            Assert.Equal(true, Property("checked"));
            // With remember-me left checked a token is stored, but the password itself is not.
            Assert.NotNull(Property("token"));
            Assert.Null(Property("password"));
        }

        [Fact]
        public void Log_in_without_remember_me_keeps_the_session_but_remembers_nothing()
        {
            var email = NewAccount();
            Start();
            Assert.Contains("JARDINAGE", LogIn(email, "secret", remember: false));
            Assert.Contains("Dupont", Do("menu"));
            Assert.Contains("Nom: Dupont", Do("tap 2"));
            // The session still works (menu and profile show the name), yet checked is false and
            // neither token nor password is kept.
            Assert.Equal(false, Property("checked"));
            Assert.Null(Property("token"));
            Assert.Null(Property("password"));
        }

        [Fact]
        public void Register_checks_the_fields_and_the_e_mail_then_opens_the_home_page()
        {
            var used = NewAccount();
            Start();
            // Item 6 opens registration: fields 1 to 6 take last name, first name, phone, e-mail,
            // password and confirmation, and 7 submits.
            Do("tap 6");
            Assert.Contains("Veuillez remplir tous les champs", Do("tap 7"));
            // The confirmation differs only in the case of one letter, so the comparison is
            // case-sensitive.
            Do("answer Ok", "type 1 Martin", "type 2 Paul", "type 3 0690445566", "type 4 " + used, "type 5 secret", "type 6 secreT");
            Assert.Contains("ne sont pas identiques", Do("tap 7"));
            Do("answer Ok", "type 6 secret");
            Assert.Contains("Cet email est déjà utilisé", Do("tap 7"));
            Do("answer OK");
            Assert.Contains("Une erreur est survenue", WithApiDown("tap 7"));

            // Prefixing the used address gives one the server has not seen, so registration goes
            // through.
            Do("answer OK", "type 4 new." + used);
            Assert.Contains("JARDINAGE", Do("tap 7"));
            Assert.Contains("Paul", Do("menu"));
            // Two backs return to the login page, where the new account logs in.
            Do("back", "back");
            Assert.Contains("== Acceuil ==", LogIn("new." + used, "secret"));
        }

        [Fact]
        public void Forgot_password_checks_the_e_mail_then_asks_for_the_code()
        {
            var email = NewAccount();
            Start();
            // Item 5 opens the forgot-password page: field 1 is the e-mail, 2 sends it.
            Do("tap 5");
            Assert.Contains("Veuillez remplir l'adresse email", Do("tap 2"));
            Do("answer Ok", "type 1 nobody@example.com");
            Assert.Contains("Aucun compte pour cet email", Do("tap 2"));
            Assert.Contains("Une erreur est survenue", WithApiDown("answer OK", "type 1 " + email, "tap 2"));
            Do("answer OK", "tap 2");
            // Going back from the success alert leaves the forgot-password page in place; sending
            // again and answering the alert opens the code page.
            Assert.Contains("== Mot de passe oublié ==", Do("back"));
            Assert.Contains("!! Succès", Do("tap 2"));
            Assert.Contains("== Code de confirmation ==", Do("answer OK"));
            // The code the app made is kept in SharedTools.CodeActivation, which later tests type
            // in.
            Assert.Matches("^[0-9]{6}$", SharedTools.CodeActivation);
        }

        [Fact]
        public void Activation_code_clears_a_wrong_code_and_takes_the_right_one()
        {
            Start();
            Do("tap 5", "type 1 " + NewAccount(), "tap 2", "answer OK", "type 1 000");
            Assert.Contains("le code de confirmation entré est erroné", Do("tap 2"));
            // After the wrong-code alert the code field is shown empty.
            Assert.Contains("[1] Code: \n", Do("answer OK"));
            Do("type 1 " + SharedTools.CodeActivation);
            Assert.Contains("== Nouveau mot de passe ==", Do("tap 2"));
        }

        [Fact]
        public void New_password_checks_both_fields_then_replaces_the_old_one()
        {
            var email = NewAccount();
            Start();
            Do("tap 5", "type 1 " + email, "tap 2", "answer OK");
            Do("type 1 " + SharedTools.CodeActivation, "tap 2");
            Assert.Contains("Veuillez remplir tous les champs", Do("tap 3"));
            Do("answer Ok", "type 1 nouveau", "type 2 nouveaU");
            Assert.Contains("ne sont pas identiques", Do("tap 3"));
            Assert.Contains("Une erreur est survenue", WithApiDown("answer Ok", "type 2 nouveau", "tap 3"));
            // The failing attempt left both fields equal, so tapping 3 again succeeds.
            Assert.Contains("Votre mot de passe a été modifié", Do("answer OK", "tap 3"));
            Assert.Contains("== Nouveau mot de passe ==", Do("back"));

            // Item 4 of the new-password page leads back to the login page.
            Assert.Contains("== Connexion ==", Do("tap 4"));
            Assert.Contains("Email ou mot de passe incorrect", LogIn(email, "secret"));
            Do("answer OK");
            Assert.Contains("JARDINAGE", LogIn(email, "nouveau"));
        }
    }
}
