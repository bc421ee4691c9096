/*
 * Empty page model: a parameterless constructor and nothing else, so its page binds to no data.
 */
using CalroRo.Mobile.Models;
using CalroRo.Mobile.Views;
using Xamvvm;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CalroRo.Mobile.ViewModels
{
    public class ProfilDeatilPageModel : BasePageModel, INotifyPropertyChanged
    {
        public ProfilDeatilPageModel()
        {

        }
    }


}
