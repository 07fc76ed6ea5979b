/*
 * Adapts the state pick screen for a return whose federal formset id contains US1041, as tested by
 * IsFiduciaryReturn. For such a return, the constructor merges the predicted and installed lists
 * built by the base class into FiFInstalledStateList, then empties and nulls the originals. The
 * title properties switch wording when every list, including the merged one, is null or empty.
 * Converting states to items, choosing button text and invoking a state action all use a per-state
 * dependency check against the formset info map and the installed states.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;


namespace Intuit.Dalvevik.Wte.Service.EasyStep.States
{
    public class SmallBizPickStateViewModel : PickStateViewModel
    {
        private ObservableCollection<StateItem> myFiFInstalledStateList;

        // For state equivalent of FFF screen
        public bool IsNoStateSelectedAndNoStatesInstalled
        {
            get
            {
                // This is true only when all five lists are null or empty; with one installed
                // state it is false, so the titles read "Your State Returns", "Get Another State"
                // and "Done with States".
                if( ( this.InstalledStatesList == null || this.InstalledStatesList.Count == 0 ) )
                {
                    if( ( this.PredictedStatesList == null || this.PredictedStatesList.Count == 0 ) )
                    {
                        if( ( this.NotSupportedStatesList == null || this.NotSupportedStatesList.Count == 0 ) )
                        {
                            if( ( this.NoEFilingRequiredStates == null || this.NoEFilingRequiredStates.Count == 0 ) )
                            {
                                if( this.FiFInstalledStateList == null || this.FiFInstalledStateList.Count == 0 )
                                    return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public string PickUpScreenTitle
        {
            get
            {
                if( IsNoStateSelectedAndNoStatesInstalled )
                {
                    return "Need a State Return?";
                }
                return "Your State Returns";
            }
        }

        public string DownloadStateTitle
        {
            get
            {
                if( IsNoStateSelectedAndNoStatesInstalled )
                {
                    return "Get a State";
                }
                return "Get Another State";
            }
        }

        public string ContinueToPrintAndFileTitle
        {
            get
            {
                if( IsNoStateSelectedAndNoStatesInstalled )
                {
                    return "Continue";
                }
                return "Done with States";
            }
        }

        public bool IsFiduciaryReturn
        {
            get
            {
                // The value is recomputed on every read, so the constructor and each
                // GetButtonContent call fetch the federal formset id afresh.
                string fedFormsetId = EasyStepActions.GetFedFormsetId();
                return ( ( !string.IsNullOrEmpty( fedFormsetId ) && ( fedFormsetId.Contains( "US1041" ) ) ) );
            }
        }
        public virtual ObservableCollection<StateItem> FiFInstalledStateList
        {
            get { return myFiFInstalledStateList; }
            set
            {
                myFiFInstalledStateList = value;
                OnPropertyChanged( "FiFInstalledStateList" );
            }
        }

        /// <summary>
        /// The base constructor has already run, so the predicted and installed lists read here are
        /// the ones it produced.
        /// </summary>
        public SmallBizPickStateViewModel()
        {
            if( IsFiduciaryReturn )
            {
                // Predicted states are added ahead of installed ones; with two predicted and one
                // installed, the merged list holds three items in that order.
                FiFInstalledStateList = new ObservableCollection<StateItem>();
                if( PredictedStatesList != null && PredictedStatesList.Count > 0 )
                {
                    foreach( var stateItem in PredictedStatesList )
                    {
                        FiFInstalledStateList.Add( stateItem );
                    }
                }

                if( InstalledStatesList != null && InstalledStatesList.Count > 0 )
                {
                    foreach( var stateItem in InstalledStatesList )
                    {
                        FiFInstalledStateList.Add( stateItem );
                    }
                }

                // Each source list is emptied and nulled only after the copy and only when it has
                // items, so each state then appears only in the merged list; an already empty list
                // is left in place.
                if( PredictedStatesList != null && PredictedStatesList.Count > 0 )
                {
                    PredictedStatesList.Clear();
                    PredictedStatesList = null;
                }
                if( InstalledStatesList != null && InstalledStatesList.Count > 0 )
                {
                    InstalledStatesList.Clear();
                    InstalledStatesList = null;
                }
            }
            else
            {
                if( FiFInstalledStateList != null && FiFInstalledStateList.Count > 0 )
                {
                    FiFInstalledStateList.Clear();
                    FiFInstalledStateList = null;
                }
            }
        }

        public override void InvokeStateAction( string formsetId )
        {
            StateDetails stateDetails = StateDetails.CreateInstanceWithFormsetId( formsetId );

            // The alert offers only an OK button and is published through the command mediator
            // before the base action; the base action runs whatever the alert returns.
            if( GetShowDependencyMessage( stateDetails.MctCode, stateDetails.PostalCode ) )
            {
                string message = "This requires the corresponding " + stateDetails.StateCommonName + " State product to be installed.";
                var alertEventArgs = new AlertEventArgs( message, System.Windows.Forms.MessageBoxButtons.OK );

                alertEventArgs = ServiceMediator.CommandMediator.Publish( "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, alertEventArgs ) as AlertEventArgs;
            }

            base.InvokeStateAction( formsetId );
        }

        internal override List<StateItem> ConvertToStateItems( List<IState> states )
        {
            List<StateItem> stateItems = null;
            // A null or empty input returns null, not an empty list.
            if( states != null && states.Count > 0 )
            {
                var stateCount = states.Count;
                var imageFinder = new FindImageConverter();
                // Each banner name is ImagePrefix, then the first two characters of MctCode when
                // it is longer than two characters (otherwise nothing), then ImageExtension;
                // MctCode "XY12" gives ImagePrefix + "XY" + ImageExtension. If no image is found
                // under that name, the default state gate image is used. Residency is left blank
                // when only one state is converted.
                stateItems = new List<StateItem>( states.Select( state => new StateItem
                {
                    DisplayName = string.IsNullOrEmpty( state.TemplateTitle ) ? state.DisplayName : state.TemplateTitle,
                    FormsetId = state.FormsetId,
                    ImageSource = ( imageFinder.FindImage( ImagePrefix
                                                          + ( ( string.IsNullOrEmpty( state.MctCode ) || state.MctCode.Length <= 2 )
                                                              ? string.Empty : state.MctCode.Substring( 0, 2 ) )
                                                          + ImageExtension ) == null )
                                 ? imageFinder.FindImage( "intgfx_state_gate_default.png" )
                                 : imageFinder.FindImage( ImagePrefix
                                                          + ( ( string.IsNullOrEmpty( state.MctCode ) || state.MctCode.Length <= 2 )
                                                              ? string.Empty : state.MctCode.Substring( 0, 2 ) )
                                                          + ImageExtension ),
                    Residency = ( stateCount == 1 ) ? "" : ConvertResidency( state.Residency ),
                    ButtonContent = GetButtonContent( state ),
                    StateCommonName = state.StateCommonName,
                    ShowDependencyMessage = GetShowDependencyMessage( state.MctCode, state.PostalCode ),
                    MCTCode = state.MctCode
                } ) );
            }
            return stateItems;
        }

        internal override string GetButtonContent( IState stateDetails )
        {
            var buttonContent = base.GetButtonContent( stateDetails );

            // Only the Add label is replaced, by Start, and only on a fiduciary return; every
            // other label from the base class passes through unchanged.
            if( IsFiduciaryReturn && buttonContent == ButtonContent_Add )
                buttonContent = ButtonContent_Start;
            return buttonContent;
        }

        internal bool GetShowDependencyMessage( string mctCode, string postalCode )
        {
            // The check reads the hasDependency entry of the formset info map for the given MCT
            // code; any value other than the exact string "true" returns false.
            ITaxDataModelService taxDataModelService = Ioc.Resolve<ITaxDataModelService>();

            // If the state has a dependency specified ...
            if( taxDataModelService.GetFormsetInfoMapValue( "mct", mctCode, "hasDependency" ) == "true" )
            {
                // Show the message unless more than one version of the state is installed
                if( taxDataModelService.States.InstalledStates == null )
                    return true;
                // One installed state with this postal code gives a count of 1, so the result is
                // true; two such states give 2, so it is false.
                return taxDataModelService.States.InstalledStates.Where( state => state.PostalCode == postalCode ).Count() < 2;
            }
            return false;
        }
    }
}
