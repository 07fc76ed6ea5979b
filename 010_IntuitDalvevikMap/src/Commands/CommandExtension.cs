/*
 * Supplies, from XAML, one shared command instance of type T, created on first use and then
 * reused; the extension itself also implements ICommand, forwarding CanExecuteChanged to WPF's
 * CommandManager and allowing execution by default.
 */
namespace Intuit.Dalvevik.Map.Commands
{
    using System;
    using System.Windows.Input;
    using System.Windows.Markup;

    public abstract class CommandExtension<T> : System.Windows.Markup.MarkupExtension, System.Windows.Input.ICommand where T : class, System.Windows.Input.ICommand, new()
    {


        /// <summary>
        /// Static fields in a generic class are separate per type argument, so each T gets its own
        /// instance.
        /// </summary>
        static private T myCommand;

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            if (CommandExtension<T>.myCommand == null)
            {
                CommandExtension<T>.myCommand = new T();
            }
            return CommandExtension<T>.myCommand;
        }

        #region ICommand Members

        public event System.EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers join the global RequerySuggested event, so WPF re-queries CanExecute
                // whenever it re-evaluates commands.
                System.Windows.Input.CommandManager.RequerySuggested += value;
            }
            remove
            {
                System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public abstract void Execute(object parameter);


        #endregion
    }
}
