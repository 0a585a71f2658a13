/*
 * WPF command that runs a delegate, with an optional can-execute predicate. Unlike RelayCommand it
 * does not check whether the driver is busy.
 */
using System;
using System.Windows.Input;

namespace IAStorViewModel
{
    public class MenuRelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public MenuRelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public MenuRelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // Only execute is required; a null canExecute means the command is always enabled.
            if (execute == null) 
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public Boolean CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // The event is forwarded to CommandManager.RequerySuggested, so WPF asks CanExecute
            // again on its own requery passes; there is no method to raise the event directly.
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
