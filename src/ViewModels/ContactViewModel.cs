/*
 * Page model with no state or commands of its own. It only provides the PropertyChanged event that
 * its binding interface requires, and its constructor does nothing.
 */
using CalroRo.Mobile.Models;
using CalroRo.Mobile.Views;
using Plugin.RestClient;
using Xamarin.Forms;
using Xamvvm;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CalroRo.Mobile.Global;

namespace CalroRo.Mobile.ViewModels
{
    public class ContactViewModel : BasePageModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ContactViewModel()
        {
        }



        }
}
