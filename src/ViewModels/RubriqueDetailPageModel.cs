/*
 * Page model for a rubrique's detail page, whose command dials that rubrique's phone number. It
 * reads the tapped id from AcceuilPagemodel.ID_Rubrique and the list from
 * SharedTools.GolablListRubriques. The home page fills both before pushing this page.
 */
using CalroRo.Mobile.Models;
using CalroRo.Mobile.Views;
using Plugin.RestClient;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamvvm;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CalroRo.Mobile.Global;

namespace CalroRo.Mobile.ViewModels
{
    public class RubriqueDetailPageModel : BasePageModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

      

        public RubriqueDetailPageModel()
        {

            ContinuerCommand = new BaseCommand((param) =>
            {

                // The id is turned into a list position by subtracting one, so id 3 reads the
                // third entry. Opening a tel: URI hands the number to the platform dialer.
                Device.OpenUri(new Uri("tel:" + Global.SharedTools.GolablListRubriques[AcceuilPagemodel.ID_Rubrique - 1].tel));
            });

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

       

    }
}
