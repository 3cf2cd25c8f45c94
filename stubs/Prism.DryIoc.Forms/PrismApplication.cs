// Stand-in for Prism.DryIoc.Forms: the application that registers pages, then calls OnInitialized.
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        protected INavigationService NavigationService { get; }

        protected PrismApplication(IPlatformInitializer initializer)
        {
            NavigationService = new PageNavigationService(null);
            // Only page types by name are recorded; no DryIoc container is built, unlike
            // Prism.DryIoc.
            var registry = new ContainerRegistry();
            initializer?.RegisterTypes(registry);
            RegisterTypes(registry);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
