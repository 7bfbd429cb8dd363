using System.Windows.Input;
using Avalonia.Input;

namespace Welletec.Avalonia;

/// <summary>
/// Command over two delegates; bound controls re-query CanExecute when RaiseCanExecuteChanged is called.
/// </summary>
public class RelayCommand : ICommand
{
    private readonly Action<object> _Execute;
    private readonly Predicate<object> _CanExecute;

    public RelayCommand(Action<object> execute) : this(execute, null)
    {
    }

    public RelayCommand(Action<object> execute, Predicate<object> canExecute)
    {
        _Execute = execute ?? throw new ArgumentNullException(nameof(execute));
        _CanExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged;

    /// <summary>Key of the gesture shown beside the command in menus.</summary>
    public Key GestureKey { get; set; }

    public KeyModifiers GestureModifier { get; set; }

    public KeyGesture Gesture => GestureKey == Key.None ? null : new KeyGesture(GestureKey, GestureModifier);

    public bool CanExecute(object parameter) => _CanExecute is null || _CanExecute(parameter);

    public void Execute(object parameter)
    {
        if (CanExecute(parameter))
            _Execute(parameter);
    }

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
