using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Xamvvm;
using Xamarin.Forms.Maps;
using CalroRo.Mobile.ViewModels;

namespace CalroRo.Mobile.Views
{
    public partial class ContactPage : ContentPage, IBasePage<ContactViewModel>
    {
        public ContactPage()
        {
         InitializeComponent();
        }

        protected override void OnAppearing()
        {
            Distance Radius = Distance.FromKilometers(3);
            // The pin below stands on this position, at the centre of the 3 km region.
            Position Position = new Position(16.26067, -61.594928);  

            MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(Position, Radius));

            Pin pin = new Pin
            {
                Position = Position,
                Label = "Atelier Vert Example",
                Address = "1 rue de l'Exemple, 00000 "
            };
            // OnAppearing runs each time the page comes back: one pin, not one more each time.
            MainMap.Pins.Clear();
            MainMap.Pins.Add(pin);

            // A new ContactViewModel is created every time the page appears.
            BindingContext = new ContactViewModel();

        }        
      

    }   
}
