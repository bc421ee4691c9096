/*
 * Menu page code-behind: loads the layout, shows the stored profile picture and hides the
 * navigation bar.
 */
using System;
using CalroRo.Mobile.Views;
using Xamarin.Forms;
using CalroRo.Mobile.Global;

namespace CalroRo.Mobile.Views
{
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {

            // Creates ImgUser; the 'ImageUser' property is read and Base64-decoded later, inside
            // the stream factory.
            InitializeComponent();

            //load image profile 
            ImgUser.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(Xamarin.Forms.Application.Current.Properties["ImageUser"].ToString())));
         
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
