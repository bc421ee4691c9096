/*
 * Code-behind for the password-reset email page: it loads the XAML layout and shows no navigation
 * bar.
 */
using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Xamarin.Forms;

namespace CalroRo.Mobile.Views
{
    public partial class EmailRestPasswordPage : ContentPage,Xamvvm.IBasePage<EmailResetPasswordPageModel>
    {
        public EmailRestPasswordPage()
        {
            InitializeComponent();
             Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
