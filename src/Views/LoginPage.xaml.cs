/*
 * Code-behind for the login page: it loads the XAML layout and hides the navigation bar, which
 * takes effect when the page is shown inside a NavigationPage.
 */
using System;
using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Xamarin.Forms;


namespace CalroRo.Mobile.Views
{
    public partial class LoginPage : ContentPage, Xamvvm.IBasePage<LoginPageModel>
    {
        public LoginPage()
        {          
            try
            {
                InitializeComponent();
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            }
            catch (Exception ex)
            {
                
            }   
           
        }       
    }
}
