/*
 * Drives the forgotten-password screen. The continue command checks that an email was typed and
 * asks the server for a reset code. On a confirmed success it stores the code and email in shared
 * static state, then opens the code-activation page. The login command only opens a fresh login
 * page. Each bound property keeps its value in base-class field storage and raises this class's
 * own PropertyChanged event only when the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Plugin.RestClient;
using CalroRo.Mobile.Global;
using CalroRo.Mobile.Models;
using Xamarin.Forms;
using Xamvvm;
using CalroRo.Mobile.Views;

namespace CalroRo.Mobile.ViewModels
{
    internal class EmailResetPasswordPageModel : BasePageModel, INotifyPropertyChanged
    {
        public INetworkConnection connection = DependencyService.Get<INetworkConnection>();

        public EmailResetPasswordPageModel()
        {
            // Starts false and becomes true only after the user confirms a successful reset
            // request and the activation page has been pushed.
            Selected = false;

            LoginCommand = new BaseCommand(async param =>
            {
                await this.PushPageAsNewInstanceAsync<LoginPageModel>();
            });

            ContinuerCommand = new BaseCommand(async param =>
            {
                IsBusy = true;
                // A null or empty email stops here with a prompt and never reaches the server.
                // Whitespace-only input passes this test and is sent trimmed to an empty string.
                if (UserName!=null && UserName!="")
                {                    
                    LoginModel result = null;
                    try
                    {
                        // The email is trimmed before it is sent as the request argument, while
                        // the value as typed is the one later stored in SharedTools.EmailReset.
                        result = await RestClient<LoginModel>.GETDataAsync(SharedData.ForgotPasswordApi, UserName.Trim());
                    }
                    catch (Exception)
                    {
                    }

                    // No answer, or one that is not the expected JSON, is shown as an error.
                    if (result != null && !result.error)
                    {
                        // Busy is cleared before each dialog, so the indicator is off while the
                        // prompt waits for the user.
                        IsBusy = false;
                        // The server message is the sheet's only button and "OK" is its cancel
                        // button. DisplayActionSheet returns the text of the button tapped, so
                        // only the "OK" choice moves on to the activation step.
                        string response = await Application.Current.MainPage.DisplayActionSheet(
                                    "Succès",
                                    "OK", null, result.message);

                        if ("OK".Equals(response))
                        {                            
                            // Both values are written to static SharedTools fields before the
                            // push, since the push takes no arguments to carry them.
                            SharedTools.CodeActivation = result.code;
                            SharedTools.EmailReset = UserName;
                            await this.PushPageAsNewInstanceAsync<CodeActivationPageModel>();
                            Selected = true;                            
                        }
                    }
                    else
                    {
                        IsBusy = false;       
                        await Application.Current.MainPage.DisplayAlert("Erreur", result?.message ?? "Une erreur est survenue, veuillez réessayer", null, "OK");
                    }
                }
                else
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert("", "Veuillez remplir l'adresse email", "Ok");
                }
            });

        }


        #region
        /// <summary>
        /// Declared with new, so it hides the base-class IsBusy. Code that holds this object as a
        /// BasePageModel reaches the base member, not this one.
        /// </summary>
        public new bool IsBusy
        {
            get { return GetField<bool>(); }
            set
            {
                // Returning early on an equal value means no PropertyChanged is raised when
                // nothing changed. Every property below follows the same pattern.
                if (IsBusy == value)
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion


        #region UserName
        public new string UserName
        {
            get { return GetField<string>(); }
            set
            {
                // Ordinal comparison means only an exact character match skips the update. Case
                // differences still count as a change.
                if (String.Equals(UserName, value, StringComparison.Ordinal))
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region notification prop

        /// <summary>
        /// Declared here, so the setters notify handlers attached to this class's own event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call this with no
        /// argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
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
        public bool Selected
        {
            get { return GetField<bool>(); }
            set
            {
                if (Selected == value)
                    return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        #endregion

    }
}
