/*
 * Lets the user set a new password after a reset. ValiderCommand checks that both fields are
 * filled and match, posts the password with the email kept in SharedTools.EmailReset, and reports
 * the API's answer. IsBusy is raised when validation starts and lowered before each alert or
 * sheet. Only a confirmed success clears the reset values in SharedTools, sets Selected and opens
 * the login page. LoginCommand opens that page directly.
 */
using Xamvvm;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CalroRo.Mobile.Global;
using CalroRo.Mobile.Models;
using Plugin.RestClient;
using Xamarin.Forms;
using CalroRo.Mobile.Views;
using System.Net.Http;
using System.Collections.Generic;

namespace CalroRo.Mobile.ViewModels
{
    class NewPasswordPageModel : BasePageModel,INotifyPropertyChanged
    {

        public NewPasswordPageModel()
        {
            // Selected starts false and becomes true only after a confirmed success, just before
            // login opens.
            Selected = false;
            LoginCommand = new BaseCommand(async param => await this.PushPageAsNewInstanceAsync<LoginPageModel>());

            ValiderCommand = new BaseCommand(async param =>
            {
                IsBusy = true;
                // Only null and empty values are rejected, so a password made of spaces passes
                // this check.
                if(Password != null && ConfirmPassword != null && Password != "" && ConfirmPassword != "")
                {
                    // String.Equals is ordinal and case-sensitive, so "Secret1" and "secret1"
                    // count as different.
                    if ( Password.Equals(ConfirmPassword))
                    {
                        var data = new List<KeyValuePair<string,string>>();
                        // grant_type is sent as the fixed value "password", alongside the new
                        // password and the email.
                        data.Add(new KeyValuePair<string, string>("grant_type", "password"));
                        data.Add(new KeyValuePair<string, string>("password", Password));
                        // EmailReset must be non-null when the command runs. It is trimmed outside
                        // the try, so only request and parse failures become the error alert
                        // below.
                        data.Add(new KeyValuePair<string, string>("email",SharedTools.EmailReset.Trim() ));
                        // Stays null when the request, the body read or the parse throws. The
                        // empty catch leaves that case to the null check below.
                        LoginModel globalResponse = null;
                        try
                        {
                            HttpResponseMessage response = await RestClient<LoginModel>.PostDataAsync(SharedData.UpdatePwdApi, data);
                            string result = await response.Content.ReadAsStringAsync();
                            globalResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginModel>(result);
                        }
                        catch (Exception)
                        {
                        }
                        // No answer, or one that is not the expected JSON, is shown as an error too.
                        if (globalResponse == null || globalResponse.error)
                        {
                            IsBusy = false;
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erreur", globalResponse?.message ?? "Une erreur est survenue, veuillez réessayer", null, "OK");
                        }
                        else
                        {
                            IsBusy = false;
                            // The API's message is the sheet's only button and "OK" is its cancel
                            // button. Tapping the message returns its text rather than "OK".
                            string cValidate = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Succès",
                                                                                                                     "OK",
                                                                                                                              null,
                                                                                         globalResponse.message);
                            // The reset state is cleared and login opened only when "OK" is
                            // chosen. Otherwise (the sheet dismissed gives null) EmailReset and
                            // CodeActivation stay set.
                            if ("OK".Equals(cValidate))
                            {
                                // Cleared to empty strings rather than null.
                                SharedTools.CodeActivation = "";
                                SharedTools.EmailReset = "";
                                Selected = true;
                                await this.PushPageAsNewInstanceAsync<LoginPageModel>();
                            }

                        }
                    }
                    else
                    {
                        IsBusy = false;
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Les mots de passe saisis ne sont pas identiques", "Ok");
                    }
                }
                else
                {
                    IsBusy = false;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Veuillez remplir tous les champs", "Ok");
                }
            });
        }

        public INetworkConnection connection = Xamarin.Forms.DependencyService.Get<INetworkConnection>();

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
        public string ConfirmPassword
        {
            get => GetField<string>();
            set
            {
                if (string.Equals(ConfirmPassword, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        } 

        /// <summary>
        /// Raised by OnPropertyChanged below, with the calling property's name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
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

        public ICommand ValiderCommand
        {
            get => GetField<ICommand>();
            set
            {
                if (Equals(ValiderCommand, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }

        public bool Selected
        {
            get => GetField<bool>();
            set
            {
                if (Selected == value) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
    }
}
