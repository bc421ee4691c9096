/*
 * Signs up a new client. RegisterCommand checks the form, posts the names, phone, email and
 * password, and on success stores profile and session values in Application.Current.Properties and
 * SharedTools before opening RootPageModel. The keys written here (name, prenom, email, telephone,
 * ImageUser, token, contact_id) are the ones MenuPageModel reads, updates or removes. IsBusy is
 * raised while the command runs and lowered after each alert closes or after navigation completes.
 * LoginCommand opens the login page instead.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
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
    public class RegisterPageModel : BasePageModel
    {
        public INetworkConnection connection = Xamarin.Forms.DependencyService.Get<INetworkConnection>();

        public RegisterPageModel()
        {
        
            
            IsBusy = false;
            LoginCommand = new BaseCommand(async param => await this.PushPageAsNewInstanceAsync<LoginPageModel>());

            RegisterCommand = new BaseCommand(async param =>
            {
                IsBusy = true;
                // FirstName and LastName are only checked for null, so empty names pass. Phone,
                // email and both passwords must be non-empty.
                if(FirstName!=null && LastName != null && !string.IsNullOrEmpty(Phone) && !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(ConfPassword)) {
                    // Ordinal, case-sensitive match between the two password fields.
                    if (Password.Equals(ConfPassword))
                    {
                        IsBusy = true;

                        var data = new List<KeyValuePair<string, string>>();
                        // Form fields sent to SharedData.AddClientApi. The confirmation password
                        // is not sent.
                        data.Add(new KeyValuePair<string, string>("first_name", FirstName));
                        data.Add(new KeyValuePair<string, string>("last_name", LastName));
                        data.Add(new KeyValuePair<string, string>("phone", Phone));
                        data.Add(new KeyValuePair<string, string>("email", Email));
                        data.Add(new KeyValuePair<string, string>("password", Password));

                        // Null after any exception in the request, body read or parse, which the
                        // empty catch absorbs. The check below turns that case into the generic
                        // alert.
                        RegisterModel globalResponse = null;
                        try
                        {
                            HttpResponseMessage response = await RestClient<RegisterModel>.PostDataAsync(SharedData.AddClientApi, data);
                            string result = await response.Content.ReadAsStringAsync();
                            globalResponse = JsonConvert.DeserializeObject<RegisterModel>(result);
                        }
                        catch (Exception)
                        {
                        }
                        // No answer, or one that is not the expected JSON, is shown as an error too.
                        if (globalResponse == null || globalResponse.error)
                        {
                            // IsBusy is lowered only after the alert is closed, so the busy state
                            // lasts while the alert is shown.
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erreur", globalResponse?.message ?? "Une erreur est survenue, veuillez réessayer", null, "OK");
                            IsBusy = false;
                        }
                        else
                        {
                            // LastName is stored under "name" and FirstName under "prenom", the
                            // keys MenuPageModel reads back. The default picture is kept until
                            // SelectPicture replaces it with a base64 photo.
                            Xamarin.Forms.Application.Current.Properties["name"] = LastName;
                            Xamarin.Forms.Application.Current.Properties["prenom"] = FirstName;
                            Xamarin.Forms.Application.Current.Properties["email"] = Email;
                            Xamarin.Forms.Application.Current.Properties["telephone"] = Phone;
                            Xamarin.Forms.Application.Current.Properties["ImageUser"] = SharedData.DefaultUserPicture;
                            // The API key is trimmed and kept in two places: the persisted token
                            // property and the in-memory SharedTools.Token.
                            string token = globalResponse.client.api_key.Trim();
                            Xamarin.Forms.Application.Current.Properties["token"] = token;
                            SharedTools.Token = token;
                            // MenuPageModel sends this contact_id as "id" when updating the
                            // profile or the picture.
                            Xamarin.Forms.Application.Current.Properties["contact_id"] = globalResponse.client.client_id.Trim();
                            // IsBusy is reset only after the root page has been pushed.
                            await this.PushPageAsNewInstanceAsync<RootPageModel>();
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Les mots de passe saisis ne sont pas identiques", "Ok");
                        IsBusy = false; 
                    }
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Veuillez remplir tous les champs", "Ok");
                    IsBusy = false; 
                }
  
            });


            // Reset to false each time a register page model is created. Both sign-out paths in
            // MenuPageModel remove this key.
            Xamarin.Forms.Application.Current.Properties["checked"] = false; 
        }
        public int? ColumnCount
        {
            get => GetField<int?>();
            set
            {
                if (Equals(ColumnCount, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public ICommand RegisterCommand
        {
            get => GetField<ICommand>();
            set
            {
                if (Equals(RegisterCommand, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public ICommand LoginCommand
        {
            get => GetField<ICommand>();
            set
            {
                if (Equals(LoginCommand, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        } 

        public string FirstName
        {
            get => GetField<string>();
            set
            {
                // Like the other text fields, compared ordinally, so any change in case or spacing
                // notifies.
                if (string.Equals(FirstName, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public string LastName
        {
            get => GetField<string>();
            set
            {
                if (string.Equals(LastName, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public string Phone
        {
            get => GetField<string>();
            set
            {
                if (string.Equals(Phone, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public string Password
        {
            get => GetField<string>();
            set
            {
                if (string.Equals(Password, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public string ConfPassword
        {
            get => GetField<string>();
            set
            {
                if (string.Equals(ConfPassword, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public string Email
        {
            get => GetField<string>();
            set
            {
                if (string.Equals(Email, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public bool IsBusy
        {
            get => GetField<bool>();
            set
            {
                if (IsBusy == value) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
    }
}
