/*
 * Drives the side menu and the profile screen. The constructor loads the user's name, first name,
 * email and phone from Application.Current.Properties, builds four menu items and wires four
 * commands. Profile edits flow from the bound properties into their public backing fields.
 * ContinuerCommand posts them with the stored contact_id and copies them back into Properties only
 * after the API accepts them. SelectPicture uploads a chosen photo as base64 and sends a "Refresh"
 * message on success. Signing out, through DisconnectCommand or a tap on menu item 4, installs a
 * fresh navigation root on the login page and removes the session keys.
 */
using System;
using Xamvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using CalroRo.Mobile.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.Http;
using CalroRo.Mobile.Global;
using Plugin.RestClient;
using MenuItem = CalroRo.Mobile.Models.MenuItem;

namespace CalroRo.Mobile.ViewModels
{
    public class MenuPageModel: BasePageModel,INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor to the same list instance as List, so both properties expose
        /// one collection.
        /// </summary>
        private List<MenuItem> _items;
        /// <summary>
        /// Public backing fields for name, prenom, email and telephone. ContinuerCommand reads
        /// these fields directly, and writing to them bypasses the change notification the
        /// properties raise.
        /// </summary>
        public string _name;
        public string _prenom;
        public string _email;
        public string _telephone;
        private string _menupathImage;
        /// <summary>
        /// The constructor adds items to this list in place, which raises no notification. Only
        /// assigning a different list instance through the setter does.
        /// </summary>
        public List<MenuItem> List
        {
            get => _list;
            set
            {
                if (Equals(_list, value))
                {
                    return;
                }
                _list = value;
                OnPropertyChanged();
            }
        }
     private List<MenuItem> _list = new List<MenuItem>();
        /// <summary>
        /// Static, so it is shared by every MenuPageModel and points at the home item (Id 1) of the
        /// most recently constructed instance. The SelectedItem setter flags or unflags it.
        /// </summary>
        public static MenuItem rubriqueSelectedItem;


        public MenuPageModel()
        {
            // Each of these four keys must already be in Properties, because the dictionary
            // indexer throws on a missing key. RegisterPageModel writes all four after a
            // successful sign-up, and ContinuerCommand rewrites them.
            name = Xamarin.Forms.Application.Current.Properties["name"].ToString();
            prenom = Xamarin.Forms.Application.Current.Properties["prenom"].ToString();
            email = Xamarin.Forms.Application.Current.Properties["email"].ToString();
            telephone= Xamarin.Forms.Application.Current.Properties["telephone"].ToString();
            SelectPicture = new BaseCommand(async param =>
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Pas de téléchargement", "La sélection d'une photo n'est pas prise en charge sur votre appareil.", "OK");
                    return;
                }
                // A cancelled pick returns null, and the command then does nothing further.
                // Otherwise the photo is requested at the plugin's Large size with compression
                // quality 10.
                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Large,
                    CompressionQuality = 10
                });
                if (file != null)
                {
                    var stream = file.GetStream();
                    // The whole photo is held in memory. The buffer is sized from the stream
                    // length and then base64-encoded, which grows it by a third: 30,000 bytes
                    // become a 40,000-character string.
                    var bytes = new byte[stream.Length];
                    await stream.ReadAsync(bytes, 0, (int)stream.Length);
                    stream.Dispose();
                    file.Dispose();
                    string base64 = System.Convert.ToBase64String(bytes);
                    var data = new List<KeyValuePair<string, string>>();
                    data.Add(new KeyValuePair<string, string>("id", Xamarin.Forms.Application.Current.Properties["contact_id"].ToString()));
                    data.Add(new KeyValuePair<string, string>("image", base64));
                    // The form fields are the stored contact_id and the base64 image. The same
                    // string is kept locally below, and only after a success status.
                    HttpResponseMessage response = await RestClient<LoginModel>.PostImageDataAsync(SharedData.UpdateUserPicture, data);
                    // Without an answer, or with an error status, the picture is not kept.
                    if (response == null || !response.IsSuccessStatusCode)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erreur", "Une erreur est survenue, veuillez réessayer", null, "OK");
                        return;
                    }
                    Xamarin.Forms.Application.Current.Properties["ImageUser"] = base64;
                    // MessagingCenter matches subscribers by sender type. Sending once as
                    // MasterDetailPage and once as Page reaches subscribers registered for either
                    // type, and the new page objects serve only as senders.
                    MessagingCenter.Send<MasterDetailPage>(new MasterDetailPage(), "Refresh");
                    MessagingCenter.Send<Page>(new MasterDetailPage(), "Refresh");
                }
            });
            DisconnectCommand = new BaseCommand(param =>
            {
                try
                {
                    // A new factory is made current and registers MainNavigationPageModel with a
                    // fresh LoginPageModel page as its root. That navigation page then replaces
                    // MainPage.
                    XamvvmFormsFactory factory = new XamvvmFormsFactory(Application.Current);
                    factory.RegisterNavigationPage<MainNavigationPageModel>(() => factory.GetPageAsNewInstance<LoginPageModel>());
                    XamvvmCore.SetCurrentFactory(factory);
                    Xamarin.Forms.Application.Current.MainPage = factory.GetPageFromCache<MainNavigationPageModel>() as NavigationPage;
                    // Session keys are removed after MainPage is swapped. Remove on an absent key
                    // just returns false, and any exception in this block is swallowed, so this
                    // command never throws.
                    Xamarin.Forms.Application.Current.Properties.Remove("token");
                    Xamarin.Forms.Application.Current.Properties.Remove("contact_id");
                    Xamarin.Forms.Application.Current.Properties.Remove("username");
                    Xamarin.Forms.Application.Current.Properties.Remove("password");
                    Xamarin.Forms.Application.Current.Properties.Remove("checked");
                    Xamarin.Forms.Application.Current.Properties.Remove("ImgUrl");
                }
                catch (Exception)
                {
                    
                }
            });

            // Posts the edited profile with "contact_id", then, once the API accepts it, writes the
            // same values back to the local properties that the constructor reads.
            ContinuerCommand = new BaseCommand(async param =>
            {
                try
                {

                    // The values come from the public backing fields, which hold whatever the
                    // bound name, prenom, email and telephone properties last received.
                    var data = new List<KeyValuePair<string, string>>();
                    data.Add(new KeyValuePair<string, string>("id", Xamarin.Forms.Application.Current.Properties["contact_id"].ToString()));
                    data.Add(new KeyValuePair<string, string>("email", _email));
                    data.Add(new KeyValuePair<string, string>("phone", _telephone));
                    data.Add(new KeyValuePair<string, string>("last_name", _name));
                    data.Add(new KeyValuePair<string, string>("first_name", _prenom));
                    // Any exception from the request, from reading the body or from parsing it
                    // falls through to the catch below, which shows the generic error alert.
                    HttpResponseMessage response = await RestClient<LoginModel>.PostDataAsync(SharedData.UpdateClientApi, data);
                    string result = await response.Content.ReadAsStringAsync();
                    // Local values are written only when the API answers without an error.
                    LoginModel globalResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginModel>(result);
                    if (globalResponse.error)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erreur", globalResponse.message, null, "OK");
                        return;
                    }
                    // Written back through the properties, which hold the same values as the
                    // fields just sent.
                    Xamarin.Forms.Application.Current.Properties["name"] = name;
                    Xamarin.Forms.Application.Current.Properties["prenom"] = prenom;
                    Xamarin.Forms.Application.Current.Properties["email"] = email;
                    Xamarin.Forms.Application.Current.Properties["telephone"] = telephone;
                }
                catch (Exception)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erreur", "Une erreur est survenue, veuillez réessayer", null, "OK");
                }
            });
            // Id is what the tap command and SelectedItem test. Id 1 is home and starts flagged
            // Selected by its initializer, and Id 4 signs out.
            List.Add(new MenuItem() { Id = 1, Icon = "ic_home_black_36dp.png", Title = "Acceuil", Selected = true });
            List.Add(new MenuItem() { Id = 2, Icon = "ic_person_black_36dp.png", Title = "Profile" });
            List.Add(new MenuItem() { Id = 3, Icon = "ic_contacts_black_36dp.png", Title = "Contact" });
            List.Add(new MenuItem() { Id = 4, Icon = "ic_exit_to_app_black_36dp.png", Title = "Déconnexion" });
            // Items now refers to the same list. rubriqueSelectedItem is Items[0], the home item,
            // which the SelectedItem setter flags on or off.
            Items = List; rubriqueSelectedItem = Items[0];
            // Only a tap on Id 4 acts here. It repeats the sign-out steps and also clears
            // SharedTools.CustomRenderMaster. A cleared selection (null) does nothing.
            PageMenuItemTappedCommand = new BaseCommand(args =>
            {
                if (SelectedItem != null && SelectedItem.Id == 4)
                {
                    
                    try
                    {
                        XamvvmFormsFactory factory = new XamvvmFormsFactory(Application.Current);
                        factory.RegisterNavigationPage<MainNavigationPageModel>(() => factory.GetPageAsNewInstance<LoginPageModel>());
                        XamvvmCore.SetCurrentFactory(factory);
                        Global.SharedTools.CustomRenderMaster = false;
                        Xamarin.Forms.Application.Current.MainPage = factory.GetPageFromCache<MainNavigationPageModel>() as NavigationPage;
                        Xamarin.Forms.Application.Current.Properties.Remove("token");
                        Xamarin.Forms.Application.Current.Properties.Remove("contact_id");
                        Xamarin.Forms.Application.Current.Properties.Remove("username");
                        Xamarin.Forms.Application.Current.Properties.Remove("password");
                        Xamarin.Forms.Application.Current.Properties.Remove("checked");
                        Xamarin.Forms.Application.Current.Properties.Remove("ImgUrl");
                    }
                    catch (Exception ex)
                    {
                        // Unlike DisconnectCommand, a failure here is rethrown out of the command
                        // instead of being swallowed.
                        throw ex; 
                    }
                }
            });
        }

        /// <summary>
        /// Assigned once in the constructor, and views bind to it to start the photo upload.
        /// </summary>
        public ICommand SelectPicture
        {
            get { return GetField<ICommand>(); }
            set
            {
                if (Equals(SelectPicture, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }

        public ICommand ContinuerCommand
        {
            get { return GetField<ICommand>(); }
            set
            {
                if (Equals(ContinuerCommand, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }

        public string pathImage
        {
            get => GetField<string>();
            set
            {
                if (string.Equals(pathImage, value, StringComparison.Ordinal)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public string MenupathImage
        {
            get => _menupathImage;
            set
            {
                if (string.Equals(_menupathImage, value, StringComparison.Ordinal)) return;
                _menupathImage = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters call this without an argument, so CallerMemberName supplies their own property
        /// name. The private _selectedItem setter also passes nameof(SelectedItem) explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public List<MenuItem> Items
        {
            get => _items;
            set
            {
                // List does not override Equals, so this compares references, and re-assigning the
                // same instance raises nothing.
                if (Equals(_items, value))
                {
                    return;
                }
                _items = value;
                OnPropertyChanged();
            }
        }

        public string name
        {
            get => _name;
            set
            {
                // Ordinal comparison: a change of case alone, such as "dupont" to "Dupont", still
                // counts as a change and notifies.
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged();
            }
        }
        public string prenom
        {
            get => _prenom;
            set
            {
                if (string.Equals(_prenom, value, StringComparison.Ordinal)) return;
                _prenom = value;
                OnPropertyChanged();
            }
        }
        public string email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal)) return;
                _email = value;
                OnPropertyChanged();
            }
        }
        public string telephone
        {
            get => _telephone;
            set
            {
                if (string.Equals(_telephone, value, StringComparison.Ordinal)) return;
                _telephone = value;
                OnPropertyChanged();
            }
        }

        private MenuItem _selectedMenuItem;
        /// <summary>
        /// Private property wrapping _selectedMenuItem. Each change notifies SelectedItem and also,
        /// through CallerMemberName, "_selectedItem", and the public setter then notifies
        /// SelectedItem once more.
        /// </summary>
        private MenuItem _selectedItem
        {
            get => _selectedMenuItem;
            set
            {
                if (Equals(_selectedMenuItem, value))
                {
                    return;
                }
                _selectedMenuItem = value;
                OnPropertyChanged(nameof(SelectedItem));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as null, even though the home item begins with Selected set by its initializer.
        /// </summary>
        public MenuItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(SelectedItem, value)) return;
                // Trace: choosing Id 2 while home is current clears home's flag here and sets Id
                // 2's flag below. Because 2 is not 1, it then clears rubriqueSelectedItem again.
                // Choosing Id 1 afterwards clears Id 2 and flags home twice, once as the new item
                // and once as rubriqueSelectedItem.
                if (_selectedItem != null)
                {
                    (_selectedItem).Selected = false;
                }
                    _selectedItem = value;
                if (_selectedItem != null)
                {
                    (_selectedItem).Selected = true;
                }
                // A null value (the selection cleared) leaves the home item unflagged.
                if (_selectedItem == null || !(_selectedItem.Id.Equals(1) ))
                {
                  rubriqueSelectedItem.Selected = false;
                }
                else
                {
                    rubriqueSelectedItem.Selected = true;
                }
                OnPropertyChanged();
            }
        }

        public ICommand DisconnectCommand
        {
            get => GetField<ICommand>();
            set
            {
                if (Equals(DisconnectCommand, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
        public ICommand PageMenuItemTappedCommand
        {
            get => GetField<ICommand>();
            set
            {
                if (Equals(PageMenuItemTappedCommand, value)) return;
                SetField(value);
                OnPropertyChanged();
            }
        }
    }
}
