/*
 * Starts the Prism application and picks the first screen from local data. Initialization sets
 * Firestore timestamp handling, then reads the first locally stored User. With no stored user it
 * navigates to AppShell by name; otherwise it copies that user's id, name and role into static
 * properties and shows UserAppShell. RegisterTypes supplies the pages that NavigationService
 * resolves by name, so "AppShell" must stay registered there.
 */
using Prism;
using Prism.Ioc;
using VELROREL.ViewModels;
using VELROREL.Views;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using HFPSdb;
using Xamarin.Essentials;
using System;
using Rg.Plugins.Popup.Services;
using Plugin.CloudFirestore;
using Prism.DryIoc;
using System.Linq;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace VELROREL
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Static state shared across the app, assigned at startup from the stored user; with no
        /// stored user it keeps its default null.
        /// </summary>
        public static string UserId { get; set; }
        
        public static string UserName { get; set; }

        public static string Role { get; set; }

        public App() : this(null){}

        public App(IPlatformInitializer initializer) : base(initializer){}

        protected async override void OnInitialized()
        {
            InitializeComponent();
            Device.SetFlags(new[] { "Expander_Experimental" });

            CrossCloudFirestore.Current.Instance.FirestoreSettings = new FirestoreSettings
            {
                AreTimestampsInSnapshotsEnabled = true
            };

            // FirstOrDefault yields null when the store is empty, which selects the AppShell
            // branch below.
            var user = DBManager<User>.Instance.GetAll().FirstOrDefault();

            if (user == null)
                await NavigationService.NavigateAsync("AppShell");
            else
            {
                UserId = user.UserId;
                UserName = user.Name;
                Role = user.Role;
                // Set directly rather than through NavigationService, so UserAppShell needs no
                // navigation registration.
                MainPage = new UserAppShell();
            }

        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// Each registered page becomes reachable by its type name through NavigationService.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<AppShell>();
            containerRegistry.RegisterForNavigation<EventsPage>();
            containerRegistry.RegisterForNavigation<HelpPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<NewEventPage>();
            containerRegistry.RegisterForNavigation<RegisterPage>();
            containerRegistry.RegisterForNavigation<UserListPage>();
        }
    }
}
