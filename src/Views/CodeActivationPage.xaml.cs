/*
 * Code-behind for the activation-code page: it loads the XAML layout and hides the navigation bar.
 */
using CalroRo.Mobile.ViewModels;
using Xamarin.Forms;

namespace CalroRo.Mobile.Views
{
    public partial class CodeActivationPage : ContentPage,Xamvvm.IBasePage<CodeActivationPageModel>
    {
        public CodeActivationPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
