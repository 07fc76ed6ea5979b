/*
 * Backs the Done button of the animation screens through a cached command whose behaviour depends
 * on which constructor ran. The parameterless constructor leaves the field null, so the first read
 * of DoneCommand builds a command that reports Done to the interview manager. The context
 * constructor pre-fills a command that does nothing.
 */
using System.Windows.Input;

using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    public class AnimationViewModel : ViewModelBase
    {      
        private RelayCommand myDoneCommand;

        #region Constructors

        public AnimationViewModel()
        {
        }

        public AnimationViewModel(ViewExecutionContext env) : base(env)
        {
            this.myDoneCommand = new RelayCommand(() => { });
        }
  
        #endregion // Constructors

        #region Commands

        public ICommand DoneCommand
        {
            get
            {
                // Null only after the parameterless constructor, and built once on the first read.
                if (myDoneCommand == null)
                {
                    myDoneCommand = new RelayCommand(() => this.ExecuteDone());
                }

                return myDoneCommand;
            }
        }

        #endregion // Commands

        private void ExecuteDone()
        {
            IInterview interviewManager = Ioc.Resolve<IInterview>();
            interviewManager.SetUserControlResultCode(ResultCodes.kEPRC_Done);
        }
    }
}
