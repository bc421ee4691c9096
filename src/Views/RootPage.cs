using System;
using CalroRo.Mobile.Global;
using CalroRo.Mobile.ViewModels;
using Xamarin.Forms;
using Xamvvm;
using MenuItem = CalroRo.Mobile.Models.MenuItem;

namespace CalroRo.Mobile.Views
{
    /// <summary>
    /// The signed-in root: the side menu as Master and the chosen page, in a NavigationPage, as
    /// Detail. Choosing Acceuil, Profile or Contact in the menu shows that page.
    /// </summary>
    class RootPage : MasterDetailPage, IBasePage<RootPageModel>
    {
        public RootPage()
        {
            var menu = new MenuPage();
            var menuModel = (MenuPageModel)menu.BindingContext;
            Master = menu;
            Detail = new NavigationPage(new AcceuilPage());
            NavigationPage.SetHasNavigationBar(this, false);

            // The model raises SelectedItem twice for one choice; the page is built once.
            MenuItem shown = null;
            menuModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(MenuPageModel.SelectedItem) || menuModel.SelectedItem == shown) return;
                shown = menuModel.SelectedItem;
                switch (menuModel.SelectedItem?.Id)
                {
                    case 1: Detail = new NavigationPage(new AcceuilPage()); break;
                    case 2: Detail = new NavigationPage((Page)SharedTools.GlobalFactory.GetPageAsNewInstance<MenuPageModel>()); break;
                    case 3: Detail = new NavigationPage(new ContactPage()); break;
                }
                IsPresented = false;
            };

            // The profile sends "Refresh" once its new picture is stored in "ImageUser".
            MessagingCenter.Subscribe<MasterDetailPage>(this, "Refresh", sender =>
                menu.ImgUser.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(Application.Current.Properties["ImageUser"].ToString()))));
        }
    }
}
