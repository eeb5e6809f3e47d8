// Stand-in for Prism's MVVM types (Prism.Mvvm), written from the calls this code makes.
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.Mvvm
{
    /// <summary>
    /// INotifyPropertyChanged with a setter that notifies only on a change.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
    }

    /// <summary>
    /// Finds a view's view model type: by default View.X gives ViewModel.XViewModel, and
    /// View.XView gives ViewModel.XViewModel too.
    /// </summary>
    public static class ViewModelLocationProvider
    {
        private static Func<Type, Type> viewTypeToViewModelType = DefaultViewTypeToViewModelType;

        public static void SetDefaultViewTypeToViewModelTypeResolver(Func<Type, Type> viewTypeToViewModelTypeResolver)
        {
            viewTypeToViewModelType = viewTypeToViewModelTypeResolver;
        }

        /// <summary>
        /// Resolves the view's view model through the container and hands it to setDataContext.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            var viewModelType = viewTypeToViewModelType(view.GetType());
            if (viewModelType != null)
            {
                // The view model always comes from the container here. Prism uses a view model
                // factory, which defaults to Activator.CreateInstance unless the application sets
                // one.
                setDataContext(view, ContainerLocator.Container.Resolve(viewModelType));
            }
        }

        private static Type DefaultViewTypeToViewModelType(Type viewType)
        {
            // Swaps ".View." for ".ViewModel.", where Prism's default swaps ".Views." for
            // ".ViewModels.". So here App.Views.MainView is looked for as App.Views.MainViewModel,
            // in its own namespace.
            var name = viewType.FullName.Replace(".View.", ".ViewModel.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }

    /// <summary>
    /// AutoWireViewModel="True" sets the view's DataContext to its view model.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, AutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && !DesignerProperties.GetIsInDesignMode(d))
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(d, (view, viewModel) => ((FrameworkElement)view).DataContext = viewModel);
            }
        }
    }
}
