using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELROREL
{
    /// <summary>
    /// The public shell, shown while nobody is signed in.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
