/*
 * Drives the sign-in screen. The login command posts the email and password as form fields to the
 * login API and parses the JSON reply. On success it copies the client's profile into
 * Application.Current.Properties and the API key into SharedTools.Token, then opens the root page.
 * IsChecked decides whether the token and email are also kept in the application properties, and
 * each outcome writes to the "checked" entry. The register and reset-password commands only open
 * new pages, and bound properties notify only on real changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CalroRo.Mobile.Global;
using CalroRo.Mobile.Models;
using Newtonsoft.Json;
using Plugin.RestClient;
using Xamarin.Forms;
using Xamvvm;
using CalroRo.Mobile.Views;

namespace CalroRo.Mobile.ViewModels
{
    public class LoginPageModel : BasePageModel
    {

        public override void OnDisappearing()
        { 
          
            base.OnDisappearing();
           
        }

        public INetworkConnection connection = DependencyService.Get<INetworkConnection>();

        public LoginPageModel()
        {
            // IsChecked starts true, so a user who never touches the option takes the token-saving
            // path in the login command.
            IsChecked = true;
            Application.Current.Properties["checked"] = IsChecked;
            SharedTools.CustomRenderMaster = false;
            RegisterCommand = new BaseCommand(async param =>
            {                
                Application.Current.Properties["checked"] = IsChecked;               
                await this.PushPageAsNewInstanceAsync<RegisterPageModel>();
            });

            LoginCommand = new BaseCommand(async param =>
            {
                IsBusy = true;

                // Null and empty are both rejected for each field. Whitespace-only values pass and
                // are sent as they are.
                if (UserName != null && Password != null && UserName != "" && Password != "")
                {
                    // The fields form an OAuth 2.0 password-grant body: grant_type "password" plus
                    // the email and password pairs.
                    var value = new List<KeyValuePair<string, string>>();

                    value.Add(new KeyValuePair<string, string>("grant_type", "password"));
                    value.Add(new KeyValuePair<string, string>("email", UserName));
                    value.Add(new KeyValuePair<string, string>("password", Password));

                    LoginModel jsonData = null;
                    try
                    {
                        // The reply body is read as text and parsed with Json.NET. A failed
                        // request or a non-JSON body throws into the empty catch and leaves
                        // jsonData null.
                        var resultPostData = await RestClient<LoginModel>.PostDataAsync(SharedData.LoginApi, value);

                        var content = resultPostData.Content;
                        var data = await content.ReadAsStringAsync();
                        jsonData = JsonConvert.DeserializeObject<
                         LoginModel>(data);
                    }
                    catch (Exception)
                    {
                    }
                    // No answer, or one that is not the expected JSON, is shown as an error too.
                    if (jsonData == null || jsonData.error == true)
                    {
                        IsBusy = false;
                        await Application.Current.MainPage.DisplayAlert("Erreur", jsonData?.message ?? "Une erreur est survenue, veuillez réessayer", null,
                            "OK");

                        // After an error the entry reads false, the same as on the empty-field
                        // path below.
                        Application.Current.Properties["checked"] = false;
                    }
                    else
                    {
                        IsBusy = false;
                        // On success the profile fields are written whatever IsChecked holds. Only
                        // the token and username entries depend on it.
                        Application.Current.Properties["name"] = jsonData.client.last_name;
                        Application.Current.Properties["prenom"] = jsonData.client.first_name;
                        Application.Current.Properties["email"] = jsonData.client.email;
                        Application.Current.Properties["telephone"] = jsonData.client.phone;

                        // A null or empty image falls back to SharedData.DefaultUserPicture, so
                        // the ImageUser entry is always written on success.
                        if (jsonData.client.image != null && !String.IsNullOrEmpty(jsonData.client.image))
                        {
                            Application.Current.Properties["ImageUser"] = jsonData.client.image;
                        }
                        else
                        {
                            Application.Current.Properties["ImageUser"] = SharedData.DefaultUserPicture;
                        }
                        Application.Current.Properties["contact_id"] = jsonData.client.client_id;
                        // With IsChecked true the API key and email also go into the application
                        // properties, which Xamarin.Forms can persist between launches. Otherwise
                        // the key is held only in the static SharedTools.Token.
                        if (IsChecked)
                        {
                            string token = jsonData.client.api_key;
                            Application.Current.Properties["token"] = token;
                            SharedTools.Token = token;
                            Application.Current.Properties["username"] = UserName;
                            Application.Current.Properties["checked"] = IsChecked;
                            await this.PushPageAsNewInstanceAsync<RootPageModel>();
                        }
                        else
                        {
                            // Both branches set SharedTools.Token and open the root page. They
                            // differ only in what is also kept in the properties.
                            SharedTools.Token = jsonData.client.api_key;
                            Application.Current.Properties["checked"] = IsChecked;
                            await this.PushPageAsNewInstanceAsync<RootPageModel>();
                        }
                    }
                }
                else
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert("", "Veuillez remplir tous les champs", "Ok");

                    Application.Current.Properties["checked"] = false;
                }
            });

            EmailRestPwdCommand = new BaseCommand(async param =>
            {
                await this.PushPageAsNewInstanceAsync<EmailResetPasswordPageModel>();
            });

            // This write comes after the earlier one, so after construction "checked" reads false
            // while IsChecked itself is still true. A command then overwrites it.
            Application.Current.Properties["checked"] = false;

        }

        #region

        public new ICommand ContinuerCommand
        {
            get { return GetField<ICommand>(); }
            set
            {
                if (Equals(ContinuerCommand, value))
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region
        public new ICommand EmailRestPwdCommand
        {
            get { return GetField<ICommand>(); }
            set
            {
                if (Equals(EmailRestPwdCommand, value))
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region
        public new ICommand RegisterCommand
        {
            get { return GetField<ICommand>(); }
            set
            {
                if (Equals(RegisterCommand, value))
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region
        public new ICommand LoginCommand
        {
            get { return GetField<ICommand>(); }
            set
            {
                if (Equals(LoginCommand, value))
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region
        public new string UserName
        {
            get { return GetField<string>(); }
            set
            {
                if (String.Equals(UserName, value, StringComparison.Ordinal))
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region
        public new  string Password
        {
            get { return GetField<string>(); }
            set
            {
                if (String.Equals(Password, value, StringComparison.Ordinal))
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region
        /// <summary>
        /// Declared with new, hiding the base member. Bindings against this class reach these
        /// versions.
        /// </summary>
        public new bool IsBusy
        {
            get { return GetField<bool>(); }
            set
            {
                if (IsBusy == value)
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region
        /// <summary>
        /// Toggling the option only updates this property. The "checked" application entry changes
        /// only when a command runs.
        /// </summary>
        public new bool IsChecked
        {
            get { return GetField<bool>(); }
            set
            {
                if (IsChecked == value)
                    return;
                SetField(value);                
                OnPropertyChanged();
            }
        }
        #endregion

    }
}
