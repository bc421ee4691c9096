/*
 * Lets the user pick a photo from the device and records its path. SelectPicture first checks that
 * picking is supported. It then stores the chosen file's path in SharedTools.File, in the bindable
 * pathImage and in the "ImgUrl" application property before disposing the file. Cancelling the
 * picker clears SharedTools.File but leaves pathImage and "ImgUrl" as they were.
 */
using CalroRo.Mobile.Global;

using System;
using System.Windows.Input;
using Plugin.Media.Abstractions;
using System.IO;

using Xamvvm;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Plugin.Media;
using Xamarin.Forms;

namespace CalroRo.Mobile.ViewModels
{
    public class CommunViewModel : BasePageModel, INotifyPropertyChanged

    {

        private string _pathImage;
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
       
        public CommunViewModel()
        {
            //setup command
            SelectPicture = new BaseCommand(async (param) =>
            {
                // On devices without photo picking, an alert is shown and no stored path changes.
                if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Pas de téléchargement", "La sélection d'une photo n'est pas prise en charge sur votre appareil.", "OK");
                    return;
                }
                MediaFile file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync();
                // The picker returns null when the user cancels.
                if (file == null)
                {
                    SharedTools.File = null;
                    return;

                }
                SharedTools.File = file.Path;
                pathImage = file.Path;


                Application.Current.Properties["ImgUrl"] = file.Path;
                // Only the path string is kept, so the MediaFile can be disposed once its Path has
                // been read.
                file.Dispose();
            });
        }

            public ICommand SelectPicture
            {
                get
                {
                    return GetField<ICommand>();
                }

                set
                {
                    if ((!(object.Equals(this.SelectPicture, value))))
                    {
                        SetField<ICommand>(value);
                        this.OnPropertyChanged("SelectPicture");
                    }
                }
            }
        public string pathImage
        {
            get
            {
                return _pathImage;
            }

            set
            {
                // An ordinal comparison means only a different path string raises a notification.
                if (string.Equals(_pathImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pathImage = value;
                OnPropertyChanged("pathImage");
            }
        }

    }
}
