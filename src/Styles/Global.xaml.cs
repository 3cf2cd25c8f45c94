/*
 * Defines a resource dictionary, compiled from XAML, whose entries are loaded when an instance is
 * constructed.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELROREL
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Global : ResourceDictionary
    {
        public Global()
        {
            // Loads the XAML-defined entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
