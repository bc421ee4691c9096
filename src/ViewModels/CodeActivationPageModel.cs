/*
 * Page model for entering a confirmation code. ContinuerCommand compares the typed code with the
 * one held in SharedTools.CodeActivation. On a match it pushes the new-password page and then sets
 * Selected. Otherwise it shows an error and clears the entry so the user can retry. LoginCommand
 * goes to the login page as a new instance.
 */
using System;
using Xamvvm;
using Plugin.RestClient;
using System.Windows.Input;
using CalroRo.Mobile.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CalroRo.Mobile.Global;

namespace CalroRo.Mobile.ViewModels
{
    class CodeActivationPageModel : BasePageModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public CodeActivationPageModel()
        {
            // Selected starts false and becomes true only after a matching code has led to the
            // new-password page.
            Selected = false;

            LoginCommand = new BaseCommand((async param =>
            {
                await
                 PushPageAsNewInstanceAsync<LoginPageModel>();

            }));

            ContinuerCommand = new BaseCommand(async (param) =>
            {
                // The comparison is exact and case-sensitive, so "AB12" matches "AB12" but not
                // "ab12".
                if (SharedTools.CodeActivation.Equals(CodeActivation)) 
                {
                    await
                        PushPageAsNewInstanceAsync<NewPasswordPageModel>();
                    // Selected is set only after the push has completed.
                    Selected = true;
                }

                    else {

                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erreur", "le code de confirmation entré est erroné", null, "OK");
                        // Clearing the bound value empties the entry field, so the next attempt
                        // starts blank.
                        CodeActivation = "";


                    }
            });
         }


        public Boolean IsBusy
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                if ((IsBusy != value))
                {
                    SetField<bool>(value);
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        public string CodeActivation
        {
            get
            {
                return GetField<string>();
            }

            set
            {
                // The comparison is ordinal, so a change of letter case alone counts as a new
                // value and raises a notification.
                if (string.Equals(CodeActivation, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetField<string>(value);
                OnPropertyChanged("CodeActivation");
            }
        }


       

        public ICommand LoginCommand
        {
            get
            {
                return GetField<ICommand>();
            }

            set
            {
                if ((!(object.Equals(LoginCommand, value))))
                {
                    SetField<ICommand>(value);
                    OnPropertyChanged("LoginCommand");
                }
            }
        }

        public ICommand ContinuerCommand
        {
            get
            {
                return GetField<ICommand>();
            }

            set
            {
                if ((!(object.Equals(ContinuerCommand, value))))
                {
                    SetField<ICommand>(value);
                    OnPropertyChanged("ContinuerCommand");
                }
            }
        }

        /// <summary>
        /// Notifies only when the flag actually flips.
        /// </summary>
        public bool Selected
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                if ((Selected != value))
                {
                    SetField<bool>(value);
                    OnPropertyChanged("Selected");
                }
            }
        }


    }
}
