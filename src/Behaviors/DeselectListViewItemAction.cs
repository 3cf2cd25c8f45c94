using Xamarin.Forms;

namespace VELROREL
{
    /// <summary>
    /// Clears a ListView's selection, so a tapped row does not stay selected.
    /// </summary>
    public class DeselectListViewItemAction : TriggerAction<ListView>
    {
        protected override void Invoke(ListView sender)
        {
            sender.SelectedItem = null;
        }
    }
}
