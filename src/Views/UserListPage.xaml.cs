/*
 * Code-behind for a page laid out in XAML, which is compiled at build time.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace VELROREL.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserListPage : ContentPage
	{
		public UserListPage()
		{
			// Builds the controls declared in the XAML, so named elements exist only after this
			// call.
			InitializeComponent();
		}
	}
}
