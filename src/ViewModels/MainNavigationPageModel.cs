/*
 * Page model for the main navigation page, adding nothing to BasePageModel.
 */
using Xamvvm;

namespace CalroRo.Mobile.ViewModels
{
    internal class MainNavigationPageModel : BasePageModel
    {
        public MainNavigationPageModel()
        {

        }
    }
}
