/*
 * Page model with no state or commands, which RegisterPageModel opens after a successful sign-up.
 */
using CalroRo.Mobile.Models;
using CalroRo.Mobile.Views;
using Xamvvm;

namespace CalroRo.Mobile.ViewModels
{
    class RootPageModel : BasePageModel
    {
        public RootPageModel()
        {

        }
    }
}
