/*
 * Guards a view model against running two actions at once. Block returns null when CanExecute is
 * already false. Otherwise the instance clears the flag on construction and sets it back on
 * Dispose, each time notifying the optional command so its bound controls refresh.
 */
using CommunityToolkit.Mvvm.Input;

namespace TordeVo.ViewModels;

public class Execute : IDisposable
{
    private readonly RelayCommand _command;
    private readonly ViewModelBase _vm;
    public static Execute Block(ViewModelBase vm, RelayCommand RelayCommand = null)
    {
        if (!vm.CanExecute)
        {
            return null;
        }

        return new Execute(vm, RelayCommand);
    }
    public Execute(ViewModelBase vm, RelayCommand RelayCommand = null)
    {
        _vm = vm;
        _command = RelayCommand;

        _vm.CanExecute = false;
        _command?.NotifyCanExecuteChanged();
    }

    public void Dispose()
    {
        _vm.CanExecute = true;
        _command?.NotifyCanExecuteChanged();
    }
}
