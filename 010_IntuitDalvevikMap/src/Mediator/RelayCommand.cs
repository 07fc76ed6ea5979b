/*
 * Wraps delegates as WPF ICommand objects: a required execute action and an optional can-execute
 * check. The generic form passes the command parameter cast to T, and the plain form ignores the
 * parameter.
 */
using System;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.Mediator
{
    public class RelayCommand<T> : ICommand
    {
        #region Fields

        readonly Action<T> _execute = null;
        readonly Predicate<T> _canExecute = null;

        #endregion

        #region Constructors

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        { }
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            // The check is required because Execute calls the delegate without a null test.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A missing predicate means the command can always execute. The cast throws when the
            // parameter is not a T, and a null parameter fails it when T is a value type.
            return _canExecute == null || _canExecute((T)parameter);
        }

        /// <summary>
        /// Subscriptions go to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
        /// own triggers. With no predicate nothing is subscribed, since the answer never changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_canExecute != null && value != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }
            remove
            {
                if (_canExecute != null && value != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        public void Execute(object parameter)
        {
            // Runs the action without checking CanExecute.
            _execute((T)parameter);
        }

        #endregion
    }

    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Action _execute = null;
        readonly Func<bool> _canExecute = null;

        #endregion

        #region Constructors

        public RelayCommand(Action execute)
            : this(execute, null)
        {

        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // The command parameter is ignored; only the stored predicate decides.
            return _canExecute == null || _canExecute();
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_canExecute != null && value != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }
            remove
            {
                if (_canExecute != null && value != null)
                {
                    CommandManager.RequerySuggested -= value;
                }                
            }
        }

        public void Execute(object parameter)
        {
            _execute();
        }

        #endregion

    }
}
