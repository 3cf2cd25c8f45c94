// Stand-in for Prism.Forms: navigation by registered page name, and the container registry.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterForNavigation<TView>() where TView : Page;
    }

    public class ContainerRegistry : IContainerRegistry
    {
        internal static readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>();

        public IContainerRegistry RegisterForNavigation<TView>() where TView : Page
        {
            Pages[typeof(TView).Name] = typeof(TView);
            return this;
        }
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters : IDictionary<string, object> { }

    public interface INavigationService
    {
        Task NavigateAsync(string name);
    }

    public interface IInitialize { void Initialize(INavigationParameters parameters); }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware { }

    public interface IDestructible { void Destroy(); }

    public class PageNavigationService : INavigationService
    {
        readonly Page _page;

        public PageNavigationService(Page page) => _page = page;

        /// <summary>
        /// No navigation parameters are passed and Initialize, OnNavigatedTo, OnNavigatedFrom and
        /// Destroy are not called, whereas Prism calls them on the pages and view models it
        /// navigates.
        /// </summary>
        public async Task NavigateAsync(string name)
        {
            if (!ContainerRegistry.Pages.TryGetValue(name, out var type))
                throw new ArgumentException("Page not registered for navigation: " + name);
            var page = (Page)Activator.CreateInstance(type);
            var app = Application.Current;
            if (app.MainPage == null)
                app.MainPage = page;
            else
                await (_page ?? app.MainPage).Navigation.PushAsync(page);
        }
    }
}
