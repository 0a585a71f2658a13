/*
 * WPF command that runs a delegate. When a can-execute predicate is given, it also disables the
 * command while PsiClient reports the driver as busy. CanExecuteChanged is tied to
 * CommandManager.RequerySuggested, so the enabled state updates whenever WPF requeries commands.
 */
using System;
using System.Windows.Input;
using PSIClient;

namespace IAStorViewModel
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Wraps a parameterless action and ignores the command parameter.
        /// </summary>
        public RelayCommand(Action execute)
            : this(o => execute())
        {
        }

        public Boolean CanExecute(object parameter)
        {
            // The busy check runs only when a predicate exists and that predicate returns true. A
            // command built without a predicate stays enabled while the driver is busy, and one
            // whose predicate is true is disabled while busy.
            return _canExecute == null || (_canExecute(parameter) && !PsiClient.Instance.IsDriverBusy);
        }

        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
