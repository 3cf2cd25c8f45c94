/*
 * Xamarin.Forms page code-behind that only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELROREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            // Creates the XAML-declared controls; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
