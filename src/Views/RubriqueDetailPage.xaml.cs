using CalroRo.Mobile.Global;
using CalroRo.Mobile.ViewModels;
using Xamarin.Forms;

namespace CalroRo.Mobile.Views
{
    public partial class RubriqueDetailPage : ContentPage, Xamvvm.IBasePage<RubriqueDetailPageModel>
    {
        public RubriqueDetailPage()
        {
            InitializeComponent();
            // The photos of the rubrique chosen on the home page, the one ContinuerCommand calls.
            Photos.ItemsSource = SharedTools.GolablListRubriques[AcceuilPagemodel.ID_Rubrique - 1].images.photo_rb;
        }
    }
}
