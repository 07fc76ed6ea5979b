using System;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class CreateDltFormRowCommand : ICommand
    {
        public CreateDltFormRowCommand(SimpleDltFormViewModel vm)
        {
            this.myViewModel = vm;
        }

        /// <summary>
        /// Starts with an empty delegate, so Execute can raise the event without a null check.
        /// </summary>
        public event EventHandler<DltInteractionEventArgs> RequestAddRow = delegate { };

        private SimpleDltFormViewModel myViewModel;

        /// <summary>
        /// Always true, since the command's availability never changes.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }  // added to keep the compiler happy, but does nothing 
            remove { }  // since no one can ever become a listener
        }

        /// <summary>
        /// Count + 1 gives the 1-based number of the row to add, the same numbering as
        /// DltFormViewModel.AddControl.
        /// </summary>
        public void Execute(object parameter)
        {
            // fire the event, the work is handled by the listener
            RequestAddRow(this, new DltInteractionEventArgs(myViewModel.TableIndex, myViewModel.Rows.Count + 1));
        }
    }
}
