// Stand-in for Prism's MVVM parts (Prism.Mvvm, Prism.Commands; Prism.Core, brought by Prism.Maui),
// which this machine cannot get: only the members the app calls.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Prism.Ioc;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Navigation.Xaml")]

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }

    public enum ViewModelLocatorBehavior
    {
        Automatic,
        Disabled,
    }

    /// <summary>Pages that navigation creates get their view model unless this says Disabled.</summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(ViewModelLocatorBehavior), typeof(ViewModelLocator), ViewModelLocatorBehavior.Automatic);

        public static ViewModelLocatorBehavior GetAutowireViewModel(BindableObject view) =>
            (ViewModelLocatorBehavior)view.GetValue(AutowireViewModelProperty);

        /// <summary>The registered view model, else Views.XPage → ViewModels.XPageViewModel in the view's assembly.</summary>
        internal static void Autowire(BindableObject view, Type viewModelType, IContainerProvider container)
        {
            if (GetAutowireViewModel(view) == ViewModelLocatorBehavior.Disabled || view.BindingContext != null)
                return;
            var viewType = view.GetType();
            viewModelType ??= viewType.Assembly.GetType(
                $"{viewType.Namespace?.Replace(".Views", ".ViewModels")}.{viewType.Name}{(viewType.Name.EndsWith("View") ? "Model" : "ViewModel")}");
            if (viewModelType != null)
                view.BindingContext = container.Resolve(viewModelType);
        }
    }
}

namespace Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute) => _execute = execute;

        /// <summary>
        /// Handlers added here are dropped and CanExecute always gives true, unlike Prism's
        /// DelegateCommand, which takes an optional canExecute delegate and raises
        /// CanExecuteChanged when RaiseCanExecuteChanged is called.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute((T)parameter);
    }
}
