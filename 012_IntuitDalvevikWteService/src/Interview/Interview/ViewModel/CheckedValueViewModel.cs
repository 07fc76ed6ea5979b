using System.Windows.Input;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// The checked state of an interview check box or single radio button, kept by the interview
    /// engine under the control's core id. The control is checked when the engine's state equals
    /// the checked value.
    /// </summary>
    public class CheckedValueViewModel : ViewModelBase
    {
        private readonly bool myCheckedValue;
        private RelayCommand<bool?> myValueChangedCommand;

        public CheckedValueViewModel(int coreControlId, bool checkedValue, string field)
        {
            CoreControlId = coreControlId;
            myCheckedValue = checkedValue;
            Field = field;
        }

        public int CoreControlId { get; private set; }

        public string Field { get; private set; }

        public virtual bool CheckedState
        {
            get
            {
                IInterview interview = Ioc.TryResolve<IInterview>();
                return interview != null && interview.CheckboxGetState(CoreControlId) == myCheckedValue;
            }
            set
            {
                IInterview interview = Ioc.TryResolve<IInterview>();
                if (interview != null)
                {
                    interview.CheckboxPutState(CoreControlId, value ? myCheckedValue : !myCheckedValue);
                    OnPropertyChanged("CheckedState");
                }
            }
        }

        /// <summary>Takes the new IsChecked of the control.</summary>
        public ICommand ValueChangedCommand
        {
            get
            {
                if (myValueChangedCommand == null)
                {
                    myValueChangedCommand = new RelayCommand<bool?>(value => CheckedState = value == true);
                }

                return myValueChangedCommand;
            }
        }
    }

    /// <summary>
    /// One button of an interview radio group: the group is a list control in the engine, and the
    /// button is checked when the group's selection is the button's index.
    /// </summary>
    public class SelectionCheckedValueViewModel : CheckedValueViewModel
    {
        private readonly int myButtonId;

        public SelectionCheckedValueViewModel(int coreControlId, int buttonId, string field)
            : base(coreControlId, true, field)
        {
            myButtonId = buttonId;
        }

        /// <summary>Checking the button selects its index; unchecking leaves the selection to the other button.</summary>
        public override bool CheckedState
        {
            get
            {
                IInterview interview = Ioc.TryResolve<IInterview>();
                return interview != null && interview.ListGetSelection(CoreControlId) == myButtonId;
            }
            set
            {
                IInterview interview = Ioc.TryResolve<IInterview>();
                if (value && interview != null)
                {
                    interview.ListPutSelection(CoreControlId, myButtonId);
                    OnPropertyChanged("CheckedState");
                }
            }
        }
    }
}
