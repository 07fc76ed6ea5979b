/*
 * Registers a generic interview step handler under the action name refundbonusallocate and removes
 * it on Release. When the step runs, the handler reads form and field ids from the step's
 * key-value parameters and points IAmazonRefundBonusService at those fields. It then publishes an
 * InjectEasyStepViewEventArgs for the refund bonus allocation entry of the filing interview map.
 * It returns a result naming that same map and entry, marked handled and not resumed.
 */
using System.Collections.Generic;
using System.Windows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Persistence;
using Intuit.Dalvevik.Wte.Service.Fuego.UXPlayer;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.GenericActions.Step
{
    /// <summary>
    /// These parameter keys are looked up in the step's key-value pairs. Each Set...FieldAddress
    /// call below pairs a form key with its field key.
    /// </summary>
    public struct AmazonRefundBonusAllocateStepConsts
    {
        public static string kGenericStepAction = "refundbonusallocate";
        public static string kGenericStepResultFormidParameter = "resultformid";
        public static string kGenericStepResultFieldidParameter = "resultfieldid";
        public static string kGenericStepMaxFormidParameter = "maxformid";
        public static string kGenericStepMaxFieldidParameter = "maxfield";
        public static string kGenericStepMinFormidParameter = "minformid";
        public static string kGenericStepMinFieldidParameter = "minfield";
        public static string kGenericStepIncrementFormidParameter = "incrformid";
        public static string kGenericStepIncrementFieldidParameter = "incrfield";

        public static string kGenericStepPercentFormidParameter = "percentform";
        public static string kGenericStepPercentFieldidParameter = "percentfield";
        public static string kGenericStepHyperHelpFormidParameter = "hyperhelpform";
        public static string kGenericStepHyperHelpFieldidParameter = "hyperhelpfield";
        
        /// <summary>
        /// The map id and entry id are used twice: for the injected view and for the returned
        /// location.
        /// </summary>
        public static string kFinishAndFileInterview = @"easystep\EP_FILING.xml";
        public static string kRefundBonusAllocationStep = @"RefundBonusAllocationStep";
    }

    public class AmazonRefundBonusAllocateStep
    {
        #region Constructor and Dispose
        public AmazonRefundBonusAllocateStep()
        {
            // If no IGenericActions is resolved, the step is never registered, and Release
            // likewise does nothing.
            IGenericActions genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.AddStepHandler(AmazonRefundBonusAllocateStepConsts.kGenericStepAction, StepHandler);
            }
        }

        public void Release()
        {
            IGenericActions genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                // Removal is by action name, so it drops whatever handler is currently registered
                // under refundbonusallocate.
                genericActions.RemoveStepHandler(AmazonRefundBonusAllocateStepConsts.kGenericStepAction);
            }
        }
        #endregion

        #region Interview.Step
        private GenericStepResult StepHandler(Dictionary<string, string> keyValuePairs)
        {
            GenericStepResult result = new GenericStepResult();

            KeyValueParser parser = new KeyValueParser()
            {
                KeyValuePairs = keyValuePairs,
            };

            // If the service cannot be resolved, its addresses are left as they were, but the view
            // is still injected and the result still returned.
            IAmazonRefundBonusService apn = Ioc.TryResolve<IAmazonRefundBonusService>();

            if (apn != null)
            {
                // The result address is set first, but the order has no effect here, because
                // NormalizeAmount reads the increment and maximum fields only when the allocation
                // is written.
                apn.SetRefundBonusFieldAddress(parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepResultFormidParameter), parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepResultFieldidParameter));
                apn.SetMaxBonusFieldAddress(parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepMaxFormidParameter), parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepMaxFieldidParameter));
                apn.SetBonusIncrementFieldAddress(parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepIncrementFormidParameter), parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepIncrementFieldidParameter));
                apn.SetBonusPercentFieldAddress(parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepPercentFormidParameter), parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepPercentFieldidParameter));
                apn.SetHyperHelpIdFieldAddress(parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepHyperHelpFormidParameter), parser.Find(AmazonRefundBonusAllocateStepConsts.kGenericStepHyperHelpFieldidParameter));
            }


            // The view is injected through the mediator before the result is built.
            InjectEasyStepViewEventArgs eventArgs = new InjectEasyStepViewEventArgs(AmazonRefundBonusAllocateStepConsts.kFinishAndFileInterview, AmazonRefundBonusAllocateStepConsts.kRefundBonusAllocationStep);
            ServiceMediator.EventMediator.Publish(InjectEasyStep.View, this, eventArgs);

            result.GenericLocation.MapId = AmazonRefundBonusAllocateStepConsts.kFinishAndFileInterview;
            result.GenericLocation.EntryId = AmazonRefundBonusAllocateStepConsts.kRefundBonusAllocationStep;
            // The step reports Handled true and Resume false together with the location of the
            // injected view.
            result.Handled = true;
            result.Resume = false;
            return (result);
        }
        #endregion
    }
}
