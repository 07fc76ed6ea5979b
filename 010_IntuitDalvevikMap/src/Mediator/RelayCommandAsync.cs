/*
 * ICommand wrappers around task-returning delegates. Execute is async void because
 * ICommand.Execute returns void. It awaits the task, so the caller gets control back at the first
 * incomplete await, and a fault in the task is rethrown on the captured synchronization context
 * rather than to the caller. Nothing blocks a second Execute while an earlier task is still
 * running.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.Mediator
{
    public class RelayCommandAsync : ICommand
    {
        #region Fields

        private readonly Func<bool> _canExecute;
        private readonly Func<Task> _asyncExecute;

        #endregion

        #region Constructors

        public RelayCommandAsync(Func<Task> asyncExecute) : this(asyncExecute, null)
        {
        }

        public RelayCommandAsync(Func<Task> asyncExecute, Func<bool> canExecute)
        {
            if (asyncExecute == null)
                throw new ArgumentNullException("execute");

            _asyncExecute = asyncExecute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // The parameter is ignored; a missing predicate means the command can always execute.
            return _canExecute == null || _canExecute();
        }

        /// <summary>
        /// Forwarded to CommandManager.RequerySuggested only when a predicate exists, as in
        /// RelayCommand.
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

        public async void Execute(object parameter)
        {
            // ExecuteAsync adds nothing beyond awaiting the delegate; the awaited task is whatever
            // the delegate returns.
            await this.ExecuteAsync();
        }

        private async Task ExecuteAsync()
        {
            await _asyncExecute();
        }

        #endregion
    }

    /// <summary>
    /// Passes the command parameter, cast to T, into the delegate, while the can-execute check
    /// still takes no parameter.
    /// </summary>
    public class RelayCommandAsync<T> : ICommand
    {
        #region Fields

        private readonly Func<bool> _canExecute;
        private readonly Func<T,Task> _asyncExecute;

        #endregion

        #region Constructors

        public RelayCommandAsync(Func<T,Task> asyncExecute) : this(asyncExecute, null)
        {
        }

        public RelayCommandAsync(Func<T,Task> asyncExecute, Func<bool> canExecute)
        {
            if (asyncExecute == null)
                throw new ArgumentNullException("execute");

            _asyncExecute = asyncExecute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Ignores the parameter here too, so whether the command can execute cannot depend on
            // the value being passed.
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

        public async void Execute(object parameter)
        {
            // A wrong parameter type fails the cast, and like a task fault it surfaces through the
            // async void path.
            await this.ExecuteAsync((T)parameter);
        }

        private async Task ExecuteAsync(T parameter)
        {
            await _asyncExecute(parameter);
        }

        #endregion
    }
}
