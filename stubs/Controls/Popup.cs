// Stand-in for Rg.Plugins.Popup: popup pages kept on a stack that the screen shows on top.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage { }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();

        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _stack.ToList();

        /// <summary>
        /// The animate flag is ignored here, so no popup animation runs.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true) => Device.InvokeOnMainThreadAsync(() =>
        {
            _stack.Add(page);
            ((IPageController)page).SendAppearing();
        });

        public Task PopAsync(bool animate = true) => Device.InvokeOnMainThreadAsync(() =>
        {
            // Popping an empty stack does nothing here, whereas Rg.Plugins.Popup throws.
            if (_stack.Count == 0) return;
            var page = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            ((IPageController)page).SendDisappearing();
        });
    }
}
