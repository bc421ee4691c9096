/*
 * Loads the home page's rubriques from the web API and exposes them for binding. The constructor
 * marks the page busy, sets two columns and starts Init without awaiting it. The properties
 * therefore fill in later and raise change notifications as they are set. Init chooses a token,
 * fetches the list, turns each image path into a full URL, uppercases labels and publishes the
 * list through SharedTools.GolablListRubriques. Tapping an item records its label and id in static
 * fields, which RubriqueDetailPageModel reads after the detail page is pushed.
 */
using Xamvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CalroRo.Mobile.Global;
using CalroRo.Mobile.Models;
using CalroRo.Mobile.Views;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using XLabs.Forms;
using XFPagedCarouselView;
using Plugin.RestClient;
using Xamarin.Forms;

namespace CalroRo.Mobile.ViewModels
{
  public  class AcceuilPagemodel : BasePageModel, INotifyPropertyChanged
    {
        /// <summary>
        /// These are static so the detail page can read them without a reference to this instance.
        /// Each tap overwrites both.
        /// </summary>
        public static string Title_Rubrique;
        public static int ID_Rubrique;
        String token;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public INetworkConnection connection = DependencyService.Get<INetworkConnection>();
        public AcceuilPagemodel()

        {



            // LastTappedItem must already be set through binding when this runs. The rubrique_id
            // text is parsed with int.Parse, so "3" becomes 3.
            ItemTappedCommand = new BaseCommand(async (param) =>
            {
                Title_Rubrique = LastTappedItem.label.ToString();
                ID_Rubrique = int.Parse(LastTappedItem.rubrique_id);
                await PushPageAsNewInstanceAsync<RubriqueDetailPageModel>();


            });
            this.IsBusy = true;
            countColumn = 2;
            // Init is async void, so the constructor returns before any data arrives. IsBusy stays
            // true until Init finishes.
            Init();
           

        }

        Rubrique _lastTappedItem;

        public Rubrique LastTappedItem
        {
            get
            {
                return _lastTappedItem;

            }

            set
            {
                if (Equals(_lastTappedItem, value)) return;

                _lastTappedItem = value;
                OnPropertyChanged("LastTappedItem");
            }
        }

        int _countColumn;
        public int countColumn
        {
            get { return _countColumn; }
            set
            {
                if (_countColumn == value)
                    return;
                _countColumn = value;

                OnPropertyChanged(nameof(countColumn));

            }
        }





        public async void Init()
        {
            // When the stored flag holds true, the token saved in application properties is used.
            // Otherwise the token held in SharedTools is used.
            if (Application.Current.Properties["checked"].Equals( true))
            {
                token = Application.Current.Properties["token"].ToString();
            }
            else
            {
                token = SharedTools.Token;
            }



            // The request gives null on any failure, including a bad token or unreadable JSON.
            Rubriques roots = await RestClient<Rubriques>.GETDataAsyncWithToken(SharedData.AllRubriquesApi, token);

            // A failed request gives null: the home page stays empty and says so.
            if (roots == null)
            {
                this.IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("Erreur", "Une erreur est survenue, veuillez réessayer", null, "OK");
                return;
            }

            
            // Items and ListRubriques hold the same Rubrique objects, so the edits made in the
            // loop show through both.
            Items = roots.rubriques;
            ListRubriques = new OnPlatformList<Rubrique>();

            foreach (var item in Items)
            {
                // Both parts are trimmed before joining. A base of "B/" and an image of "
                // pics/a.png " give "B/pics/a.png".
                item.image = SharedData.baseUri.Trim() + item.image.Trim();
                item.label = item.label.ToUpper();
                ListRubriques.Add(item);
            }

            // Other page models read this shared list by position, so its order must match the
            // rubrique ids.
            SharedTools.GolablListRubriques = ListRubriques;

            // One SousRubriques is added per rubrique, and then one photo list per SousRubriques.
            // Index i in Items, ListImagesDetail and ListSousPhoto therefore refers to the same
            // rubrique.
            ListImagesDetail = new OnPlatformList<SousRubriques>();

            foreach (var item in Items)
            {
                ListImagesDetail.Add(item.images);
            }


            ListSousPhoto = new List<List<PageableItem>>();
            foreach (var item in ListImagesDetail)
            {
                ListSousPhoto.Add(item.photo_rb);
            }
           
            // Busy is cleared only after every list is assigned, so the view never sees a
            // half-filled state as ready.
            this.IsBusy = false;

        }
        /// <summary>
        /// Notifies only on an actual change, so setting the same value twice raises one event.
        /// </summary>
        public Boolean IsBusy
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                if ((IsBusy != value))
                {
                    SetField<bool>(value);
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        /// <summary>
        /// This is separate from countColumn, which the constructor sets to 2; nothing in this
        /// class assigns ColumnCount.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                if ((ColumnCount != value))
                {
                    SetField<int>(value);
                    OnPropertyChanged("ColumnCount");
                }
            }
        }
        ICommand _itemTappedCommand;
        public ICommand ItemTappedCommand
        {
            get
            {
                return _itemTappedCommand;
            }

            set
            {
                if (Equals(_itemTappedCommand, value)) return;

                _itemTappedCommand = value;
                OnPropertyChanged("ItemTappedCommand");
            }




        }
        public ObservableCollection<Rubrique> Items
        {
            get
            {
                return GetField<ObservableCollection<Rubrique>>();
            }

            set
            {
                if ((!(object.Equals(Items, value))))
                {
                    SetField<ObservableCollection<Rubrique>>(value);
                    OnPropertyChanged("Items");
                }
            }
        }

        public ObservableCollection<Rubrique> ListRubriques
        {
            get
            {
                return GetField<ObservableCollection<Rubrique>>();
            }

            set
            {
                if ((!(object.Equals(ListRubriques, value))))
                {
                    SetField<ObservableCollection<Rubrique>>(value);
                    OnPropertyChanged("ListRubriques");
                }
            }


        }
        public ObservableCollection<SousRubriques> ListImagesDetail
        {
            get
            {
                return GetField<ObservableCollection<SousRubriques>>();
            }

            set
            {
                if ((!(object.Equals(ListImagesDetail, value))))
                {
                    SetField<ObservableCollection<SousRubriques>>(value);
                    OnPropertyChanged("ListImagesDetail");
                }
            }


        }

        public List<List<PageableItem>> ListSousPhoto
        {
            get
            {
                return GetField<List<List<PageableItem>>>();
            }

            set
            {
                if ((!(object.Equals(ListSousPhoto, value))))
                {
                    SetField<List<List<PageableItem>>>(value);
                    OnPropertyChanged("ListSousPhoto");
                }
            }


        }


    }
}
