using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELROREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsPage : ContentPage
    {
        public EventsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only an admin may add events; the Contains check stops a duplicate item on each appearing.
            if (string.IsNullOrEmpty(App.UserId) || App.Role != "Admin")
                ToolbarItems.Remove(AddOldEvent);
            else if (!ToolbarItems.Contains(AddOldEvent))
                ToolbarItems.Add(AddOldEvent);
        }
    }
}
