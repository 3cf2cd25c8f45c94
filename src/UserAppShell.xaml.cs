/*
 * Shell for a signed-in user that binds to itself and registers a "login" route; logout deletes
 * stored User rows, blanks App's user fields, then replaces MainPage with a fresh AppShell.
 */
using VELROREL.Views;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELROREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAppShell : Shell
    {
        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public ICommand LogoutCommand => new Command(GoToLogout);

        public UserAppShell()
        {
            InitializeComponent();

            // Binding to itself lets XAML bindings reach LogoutCommand.
            BindingContext = this;

            RegisterRoutes();
        }

        void RegisterRoutes()
        {
            Routing.RegisterRoute("login", typeof(LoginPage));
        }

        void GoToLogout(object obj)
        {
            HFPSdb.DBManager<HFPSdb.User>.Instance.DeleteAll();

            App.UserId = string.Empty;
            App.UserName = string.Empty;

            Application.Current.MainPage = new AppShell();
        }
    }
}
