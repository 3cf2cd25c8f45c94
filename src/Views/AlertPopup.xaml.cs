using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace VELROREL.Views
{
    /// <summary>
    /// A message popup of type S (success), E (error) or W (warning), closed by its button.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPopup : PopupPage
    {
        public AlertPopup(string type, string message)
        {
            InitializeComponent();
            Heading.Text = type == "S" ? "Success" : type == "E" ? "Error" : "Warning";
            MessageLabel.Text = message;
        }

        private async void OnOkClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
