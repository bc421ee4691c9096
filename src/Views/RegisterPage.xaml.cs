/*
 * Code-behind for the registration page: it loads the XAML layout and hides the navigation bar.
 */
using System;
using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Xamarin.Forms;

namespace CalroRo.Mobile.Views
{
    public partial class RegisterPage : ContentPage,Xamvvm.IBasePage<RegisterPageModel>
    {
        public RegisterPage()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception)
            {
                // Rethrows the same exception with its stack trace intact, so construction
                // failures still reach the caller.
                throw;
            }
           
        }
    }
}
