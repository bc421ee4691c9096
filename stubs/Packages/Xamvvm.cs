// Stand-in for the Xamvvm package (not served here): the page model base, its command, and the
// Forms factory that pairs each page model with the page that implements IBasePage<that model>.
// Written from the app's calls only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamvvm
{
    public interface IBasePage<out TPageModel> where TPageModel : class { }

    public class BasePageModel : INotifyPropertyChanged
    {
        readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected T GetField<T>([CallerMemberName] string propertyName = null)
            => _fields.TryGetValue(propertyName, out var value) ? (T)value : default(T);

        /// <summary>
        /// This stub only stores the value and raises no PropertyChanged, unlike Xamvvm's SetField,
        /// which notifies when the value changes, so a setter here must call OnPropertyChanged
        /// itself for bindings to update.
        /// </summary>
        protected void SetField<T>(T value, [CallerMemberName] string propertyName = null)
            => _fields[propertyName] = value;

        public virtual void OnDisappearing() { }

        public Task PushPageAsNewInstanceAsync<TPageModel>() where TPageModel : class
        {
            var page = (Page)XamvvmCore.CurrentFactory.GetPageAsNewInstance<TPageModel>();
            return XamvvmFormsFactory.InnermostNavigation(Application.Current.MainPage).PushAsync(page);
        }
    }

    public class BaseCommand : ICommand
    {
        readonly Action<object> _execute;

        public BaseCommand(Action<object> execute) => _execute = execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }

    public static class XamvvmCore
    {
        internal static XamvvmFormsFactory CurrentFactory { get; private set; }

        public static void SetCurrentFactory(XamvvmFormsFactory factory) => CurrentFactory = factory;

        public static IBasePage<TPageModel> GetPageFromCache<TPageModel>(this object caller) where TPageModel : class
            => CurrentFactory.GetPageFromCache<TPageModel>();
    }

    public class XamvvmFormsFactory
    {
        readonly Dictionary<Type, Func<IBasePage<object>>> _navigationRoots = new Dictionary<Type, Func<IBasePage<object>>>();
        readonly Dictionary<Type, object> _cache = new Dictionary<Type, object>();

        public XamvvmFormsFactory(Application application) { }

        public void RegisterNavigationPage<TNavigationPageModel>(Func<IBasePage<object>> createRoot) where TNavigationPageModel : class
            => _navigationRoots[typeof(TNavigationPageModel)] = createRoot;

        public IBasePage<TPageModel> GetPageFromCache<TPageModel>() where TPageModel : class
        {
            if (!_cache.TryGetValue(typeof(TPageModel), out var page))
                _cache[typeof(TPageModel)] = page = GetPageAsNewInstance<TPageModel>();
            return (IBasePage<TPageModel>)page;
        }

        public IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>() where TPageModel : class
        {
            Page page;
            if (_navigationRoots.TryGetValue(typeof(TPageModel), out var createRoot))
                page = new NavigationPageFor<TPageModel>((Page)createRoot());
            else
                page = (Page)Activator.CreateInstance(typeof(TPageModel).Assembly.GetTypes()
                    .Single(t => t.GetInterfaces().Contains(typeof(IBasePage<TPageModel>))));
            if (page.BindingContext == null)
                page.BindingContext = Activator.CreateInstance(typeof(TPageModel));
            if (page.BindingContext is BasePageModel model)
                page.Disappearing += (s, e) => model.OnDisappearing();
            return (IBasePage<TPageModel>)page;
        }

        // The NavigationPage on screen that holds the current page: a MasterDetailPage's Detail,
        // or the NavigationPage itself when nothing deeper navigates.
        internal static NavigationPage InnermostNavigation(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return InnermostNavigation(navigation.CurrentPage) ?? navigation;
                case MasterDetailPage masterDetail:
                    return InnermostNavigation(masterDetail.Detail);
                default:
                    return null;
            }
        }

        class NavigationPageFor<TPageModel> : NavigationPage, IBasePage<TPageModel> where TPageModel : class
        {
            public NavigationPageFor(Page root) : base(root) { }
        }
    }
}
