/*
 * A popup page built by its compiled XAML; the code adds nothing else.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace VELROREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEventPage : PopupPage
    {
        public AddEventPage()
        {
            InitializeComponent();
        }
    }
}
