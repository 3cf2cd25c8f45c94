/*
 * Base for the app's Prism view models. It holds Title, IsBusy and an IsNotConnected flag, and
 * gives empty, overridable navigation lifecycle methods. IsNotConnected is read from
 * Xamarin.Essentials Connectivity at construction and kept current by a ConnectivityChanged
 * handler that Destroy and the finalizer unhook. ViewModelBase<TParameter> pulls one navigation
 * parameter stored under ParameterKey during Initialize and passes it to Prepare.
 */
using System.Net.Http;
using Prism;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;

namespace VELROREL.ViewModels
{
	public abstract class ViewModelBase : BindableBase, INavigationAware, IInitialize, INavigatedAware, IDestructible
    {
        public static readonly string ParameterKey = "parameter";
        public readonly HttpClient _httpClient;
        protected ViewModelBase(INavigationService navigationService)
		{
            _httpClient = new HttpClient();
            Connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;
            // Only full Internet access counts as connected: NetworkAccess.Local or
            // ConstrainedInternet also set IsNotConnected to true.
            IsNotConnected = Connectivity.NetworkAccess != NetworkAccess.Internet;
            NavigationService = navigationService;
		}

        bool _isBusy;
        string _title;
        bool _isNotConnected;
        protected INavigationService NavigationService { get; private set; }

        private void ConnectivityOnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsNotConnected = e.NetworkAccess != NetworkAccess.Internet;
        }

        public bool IsNotConnected
        {
            get { return _isNotConnected; }
            set { SetProperty(ref _isNotConnected, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
        /// <summary>
        /// Overrides must call base.Destroy, as UserListPageViewModel does, or the connectivity
        /// handler stays attached.
        /// </summary>
        public virtual void Destroy()
        {
            Connectivity.ConnectivityChanged -= ConnectivityOnConnectivityChanged;
        }
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            
        }
        public virtual void Initialize(INavigationParameters parameters)
        {
           
        }


        ~ViewModelBase()
        {
            Connectivity.ConnectivityChanged -= ConnectivityOnConnectivityChanged;
        }
    }

    public abstract class ViewModelBase<TParameter>: ViewModelBase
    {
        public abstract void Prepare(TParameter parameter);

        protected ViewModelBase(INavigationService navigationService)
            : base(navigationService)
        {

        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // The value stored under ParameterKey is cast straight to TParameter; a value of
            // another type throws InvalidCastException before Prepare runs.
            var parameter = (TParameter)parameters[ParameterKey];
            Prepare(parameter);
        }



    }
}
