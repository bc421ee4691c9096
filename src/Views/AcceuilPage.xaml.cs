/*
 * Code-behind for the welcome page: builds the XAML layout and binds it to a fresh
 * AcceuilPagemodel.
 */
using System;
using System.Net.Http;
using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Newtonsoft.Json;
using CalroRo.Mobile.Models;
using Xamarin.Forms;
using CalroRo.Mobile.Global;

namespace CalroRo.Mobile.Views
{
	public partial class AcceuilPage : ContentPage, Xamvvm.IBasePage<AcceuilPagemodel>
    {       
        public AcceuilPage()
        {
            try
            {
                InitializeComponent();
                // Each page instance gets its own model for its bindings.
                this.BindingContext = new AcceuilPagemodel();
            }
            catch (Exception ex)
            {
                
            }
            
        }
    }
}
