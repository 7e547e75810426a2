using System.Windows.Input;

namespace SelnoRix.Utilities;

/// <summary>
/// Synchronous twin of AsyncRelayCommand; CanExecute is re-read only when RaiseCanExecuteChanged
/// tells bound controls to ask again.
/// </summary>
public sealed class RelayCommand : ICommand
{
    private readonly Action _execute;
    private readonly Func<bool>? _canExecute;

    public RelayCommand(Action execute, Func<bool>? canExecute = null)
    {
        _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        _canExecute = canExecute;
    }

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter)
    {
        return _canExecute?.Invoke() ?? true;
    }

    public void Execute(object? parameter)
    {
        // A keyboard shortcut can invoke a command whose button is disabled, so the condition is
        // checked again here.
        if (!CanExecute(parameter))
        {
            return;
        }

        _execute();
    }

    public void RaiseCanExecuteChanged()
    {
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
