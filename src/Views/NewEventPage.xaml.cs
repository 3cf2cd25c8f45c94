/*
 * Shows the add-event toolbar item only to a signed-in admin each time the page appears, and
 * animates the image and details grids inside a tapped expander. Views are unfolded with a fade
 * and an X-axis rotation, then folded back in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELROREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEventPage : ContentPage
    {

        public NewEventPage()
        {
            InitializeComponent();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (string.IsNullOrEmpty(App.UserId) || App.Role != "Admin")
            {
                // Only an admin may add events. Removing an item that is not in the list does nothing.
                ToolbarItems.Remove(AddNewEvent);
            }
            else
            {
                // The Contains check keeps the item from being added a second time when the page
                // appears again.
                if (!ToolbarItems.Contains(AddNewEvent) && App.Role == "Admin")
                {
                    ToolbarItems.Add(AddNewEvent);
                }
            }

        }
        async Task OpenAnimation(View view, uint length = 350)
        {
            view.RotationX = -90;
            view.IsVisible = true;
            view.Opacity = 0;
            // The fade is not awaited, so it runs alongside the rotation, and the task ends when
            // the rotation does.
            view.FadeTo(1, length);
            await view.RotateXTo(0, length);
        }

        async Task CloseAnimation(View view, uint length = 350)
        {
            view.FadeTo(0, length);

            await view.RotateXTo(-90, length);
            // Hiding waits for the rotation so the fold-away animation stays visible.
            view.IsVisible = false;
        }

        async void MainExpander_Tapped(object sender, EventArgs e)
        {
            var expanderItem = sender as Expander;
            // The grids are looked up by name within the tapped expander.
            var imgView = expanderItem.FindByName<Grid>("ImageView");
            var detailsView = expanderItem.FindByName<Grid>("DetailsView");

            if (expanderItem.IsExpanded)
            {
                await OpenAnimation(imgView, 350);
                await OpenAnimation(detailsView, 350);
            }
            else
            {
                // Closing runs in reverse of opening, so details fold away before the image.
                await CloseAnimation(detailsView, 350);
                await CloseAnimation(imgView, 350);
            }
        }
    }
}
