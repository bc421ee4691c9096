/*
 * Starts the app by registering for push notifications, then shows either a connection popup while
 * offline or the real root page. A ConnectivityChanged handler pushes a popup when the connection
 * drops and pops all popups when it returns. If the app had started offline and the popup is still
 * the main page, the handler then runs InitilizeApp. InitilizeApp picks the root from the stored
 * "checked" flag: a cached master-detail page when it reads True, otherwise a navigation page
 * opening on the login page. Both branches store one Xamvvm factory in SharedTools and make it the
 * current factory.
 */
using CalroRo.Mobile.Global;
using CalroRo.Mobile.Models;
using CalroRo.Mobile.ViewModels;
using CalroRo.Mobile.Views;
using Plugin.AzurePushNotifications;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamvvm;

namespace CalroRo.Mobile
{
    public partial class App : Application
    {
        private Xamarin.Forms.NavigationPage _navigationPage;
        /// <summary>
        /// Raises a change notification only when a different page is assigned.
        /// </summary>
        public Xamarin.Forms.NavigationPage NavigationPage
        {
            get
            {
                return _navigationPage;
            }

            set
            {
                if (Equals(_navigationPage, value))
                {
                    return;
                }

                _navigationPage = value;
                OnPropertyChanged("NavigationPage");
            }
        }


        public CalroRo.Mobile.Views.INetworkConnection connection = Xamarin.Forms.DependencyService.Get<CalroRo.Mobile.Views.INetworkConnection>();


       /// <summary>
       /// Nothing is loaded here: App.xaml resources are loaded only when InitilizeApp calls
       /// InitializeComponent.
       /// </summary>
       public  App()
        {
        }

        protected override void OnStart()
        {
            // The credentials are assigned before the registration call so that it has them. The
            // tag list is empty.
            PushNotificationCredentials.Tags = new string[] { };
            PushNotificationCredentials.GoogleApiSenderId = "YOUR_GOOGLE_SENDER_ID";
            PushNotificationCredentials.AzureNotificationHubName = "YOUR_NOTIFICATION_HUB";
            PushNotificationCredentials.AzureListenConnectionString = "Endpoint=sb://notifications.example/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";
            CrossAzurePushNotifications.Current.RegisterForAzurePushNotification();

            // When offline at start, the popup page becomes MainPage itself rather than a pushed
            // popup. The reconnect handler relies on this to know the app still needs
            // initialising.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MainPage = new ConnectionPopUp();
               
            }
            else
            {
                InitilizeApp();
            }

            // Each event builds a fresh popup instance, so repeated disconnect events can stack
            // several popups.
            CrossConnectivity.Current.ConnectivityChanged += async (sender, args) =>
            {
               
                ConnectionPopUp PageConnexion = new ConnectionPopUp();
                if (!args.IsConnected)
                {
                    await PopupNavigation.PushAsync(PageConnexion);
                   
                }
                else
                {
                    // PopAllAsync removes every stacked popup, including any left by repeated
                    // disconnect events.
                    await PopupNavigation.PopAllAsync();
                   
                    // Only an app that started offline is still to be initialised; otherwise
                    // the user goes on where the popup covered them.
                    if (MainPage is ConnectionPopUp)
                    {
                        InitilizeApp();
                    }
                   

                }
            };

            
        }




        /// <summary>
        /// Runs either from OnStart when online or from the reconnect handler. It has no awaits, so
        /// it completes synchronously despite being async.
        /// </summary>
        async public void InitilizeApp()
        {
            InitializeComponent();
            SharedTools.CustomRenderMaster = true;
            DLToolkit.Forms.Controls.FlowListView.Init();

            // The value is compared through ToString, so a stored bool true and a stored string
            // "True" both pass. A missing key goes to the login branch.
            if (Application.Current.Properties.ContainsKey("checked") && Application.Current.Properties["checked"].ToString().Equals("True"))
            {

                Global.SharedTools.GlobalFactory = new XamvvmFormsFactory(this);
                // The master-detail path keeps CustomRenderMaster true, while the login path below
                // turns it off.
                SharedTools.CustomRenderMaster = true;


                Xamvvm.XamvvmCore.SetCurrentFactory(Global.SharedTools.GlobalFactory);
                // The root page comes from the factory's cache, so later requests for
                // RootPageModel can reuse the same page.
                MainPage = this.GetPageFromCache<RootPageModel>() as Xamarin.Forms.MasterDetailPage;

            }
            else
            {

                Global.SharedTools.GlobalFactory = new XamvvmFormsFactory(this);
               

              
                
                // The navigation page is registered to wrap a new login page. This happens before
                // SetCurrentFactory and before the cached navigation page is fetched below, so
                // that fetch finds the registration.
                Global.SharedTools.GlobalFactory.RegisterNavigationPage<MainNavigationPageModel>(() => Global.SharedTools.GlobalFactory.GetPageAsNewInstance<LoginPageModel>());
                Xamvvm.XamvvmCore.SetCurrentFactory(Global.SharedTools.GlobalFactory);
                SharedTools.CustomRenderMaster = false;
                
              
                MainPage = (Global.SharedTools.GlobalFactory.GetPageFromCache<MainNavigationPageModel>() as Xamarin.Forms.NavigationPage);

            }
        }




    }
}
