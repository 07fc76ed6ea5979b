/*
 * Backs a progress animation screen. The parameterless constructor reads the active tax return's
 * group template to fill FormSetName and FormSetScope. DoneCommand reports a Finish result code to
 * the interview service. Only the parameterless constructor fills the two text properties, and
 * only the context constructor pre-sets the done command; services come from the Ioc container.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.EasyStep.States;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Jalrato.Authorization;
using Intuit.Dalvevik.Wte.Kernel.Core;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.States
{
    /// <summary>
    /// This class controls the data driving the progress animation screens.
    /// </summary>
    public class ProgressAnimationViewModel : ViewModelBase
    {

        RelayCommand myDoneCommand;

        public ProgressAnimationViewModel()
        {
            TaxReturnContext myTaxReturnContext = null;
            // The lookup goes from the service to the active tax return context and then to its
            // active group template; if any step is null, the constructor stops and both
            // properties stay null.
            ITaxDataModelService taxDataModelService = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<ITaxDataModelService>();
            if( taxDataModelService != null )
            {
                myTaxReturnContext = taxDataModelService.ActiveTaxReturnContext;
                if( myTaxReturnContext != null )
                {
                    GroupTemplate currentGroupTemplate = myTaxReturnContext.ActiveGroupTemplate;

                    // A template with a null or empty ShortName leaves FormSetName null, while
                    // FormSetScope is still set from the scope below.
                    if( currentGroupTemplate != null && String.IsNullOrEmpty( currentGroupTemplate.ShortName ) == false )
                        FormSetName = currentGroupTemplate.ShortName;
                    // The scope is only read when a template is present.
                    if( currentGroupTemplate != null )
                    switch( currentGroupTemplate.AgencyScope )
                    {
                        case GroupTemplate.AgencyScopeType.City:
                            FormSetScope = "City";
                            break;
                        case GroupTemplate.AgencyScopeType.State:
                            FormSetScope = "State";
                            break;
                        case GroupTemplate.AgencyScopeType.Federal:
                            FormSetScope = "Federal";
                            break;
                        // Any scope other than City, State or Federal gives an empty string rather
                        // than null.
                        default:
                            FormSetScope = "";
                            break;
                    }
                }
            }
        }

        public ProgressAnimationViewModel( ViewExecutionContext env ) : base( env )
        {

            // The lazy branch in DoneCommand runs only while the field is null, so view models
            // built here get this do-nothing command; FormSetName and FormSetScope also stay null.
            this.myDoneCommand = new RelayCommand( () => { } );

        }

        #region Properties
        /// <summary>
        /// FormsetScope represents the Federal, State or City
        /// 
        /// </summary>
        public string FormSetScope
        {
            get;
            set;
        }

        /// <summary>
        /// FormsetName is the name of the tax return the user is working on.  For example, Federal, Alabama, Alaska
        /// </summary>
        public string FormSetName
        {
            get;
            set;
        }
        #endregion

        #region Commands
        /// <summary>
        /// The command is created on first read and cached, so later reads return the same
        /// instance.
        /// </summary>
        public ICommand DoneCommand {
            get
            {
                if( this.myDoneCommand == null )
                    this.myDoneCommand = new RelayCommand( () => this.ExecuteDone() );

                return this.myDoneCommand;
            }
        }

        #endregion

        #region Private Methods

        private void ExecuteDone()
        {
            EasyStepResultCodeType resultCode = EasyStepResultCodeType.Finish;

            Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode( (int)resultCode );
        }
        #endregion
    }
}
