using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Xamarin.Forms;
using CalroRo.Mobile.Global;

namespace CalroRo.Mobile.Views
{
    public partial class ProfilePage : ContentPage,Xamvvm.IBasePage<MenuPageModel>
    {
        public ProfilePage()
        {
            InitializeComponent();

			// if there is a user's picture already stored it will show it, otherwise the default picture will be shown
			if (Application.Current.Properties.ContainsKey("ImageUser"))
			{
                UpdateCurrentUserPicture();
			}
			else {
				SetDefaultUserPicture();
			}

			// subscribes to the Refresh message, which reloads the user's picture on this page
			MessagingCenter.Subscribe <Page>(this, "Refresh", (s) => {
                // Only Refresh messages sent with a Page sender arrive here. ImageUser is read
                // without a key check, so the sender must store the picture first.
                UpdateCurrentUserPicture();
			});
		}

		// updates the user's picture on this page using the 'ImageUser' property which contains
		// the picture in Base64 format, loaded through a MemoryStream
		private void UpdateCurrentUserPicture() {
			string Base64ImageUser = Application.Current.Properties["ImageUser"].ToString();
            // The factory builds a fresh MemoryStream on each call, so the image can be reloaded
            // from the same string.
            this.Avatar.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(System.Convert.FromBase64String(Base64ImageUser)));		
		}

		// sets the user's picture on this page using the 'DefaultUserPicture' value which contains
		// the picture in Base64 format, loaded through a MemoryStream
		private void SetDefaultUserPicture() {
			string Base64ImageUser = SharedData.DefaultUserPicture;
            this.Avatar.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(System.Convert.FromBase64String(Base64ImageUser)));
		}
	}
}
