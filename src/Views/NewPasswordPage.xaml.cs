/*
 * Code-behind for the new-password page: it loads the XAML layout and hides the navigation bar.
 */
using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Xamarin.Forms;


namespace CalroRo.Mobile.Views
{
    public partial class NewPasswordPage : ContentPage,Xamvvm.IBasePage<NewPasswordPageModel>
    {
        public NewPasswordPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }       
    }
}
