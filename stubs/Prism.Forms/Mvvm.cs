// Stand-in for Prism.Forms: BindableBase and ViewModelLocator (view model by naming convention).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        static void OnAutowireChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is bool on) || !on || !(bindable is Page page)) return;
            // VELROREL.Views.XPage -> VELROREL.ViewModels.XPageViewModel
            var viewType = page.GetType();
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel";
            var viewModelType = viewType.Assembly.GetType(name)
                ?? throw new InvalidOperationException("No view model " + name);
            // The view model is built with Activator and given only a navigation service for this
            // page, whereas Prism resolves view models through its container.
            page.BindingContext = Activator.CreateInstance(viewModelType, new PageNavigationService(page));
        }
    }
}
