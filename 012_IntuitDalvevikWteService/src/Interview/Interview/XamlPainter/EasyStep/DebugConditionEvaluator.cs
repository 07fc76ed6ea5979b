/*
 * Replaces the reflection call for [Bind ...] operands of ConditionEvaluator with a query to
 * whatever handler is subscribed to ConditionEvaluatorEvent.
 */
using System;
using System.Globalization;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep
{
    public class DebugConditionEvaluator : ConditionEvaluator
    {
        public event ConditionEvaluatorDelegate ConditionEvaluatorEvent;

        public override string EvaluateManagedBinding(string property)
        {
            // "TRUE" is returned when no handler is subscribed or parsing throws, and
            // EvaluateResult reads it as true.
            string retProp = "TRUE"; // default to true so it will show up
            try
            {
                string functionName = "";
                string className = "";
                FunctionBindingParser.ParseFunctionBinding(property, ref functionName, ref className);
                // For example, functionName "N.C" and className "F" give the key "N.C.F".
                string key = functionName + "." + className;
                if (ConditionEvaluatorEvent != null)
                {
                    // With several subscribers, the delegate returns the last handler's result.
                    bool result = ConditionEvaluatorEvent(key);
                    // Invariant formatting gives "True" or "False", which ConditionEvaluator
                    // passes through and reads like its own results.
                    return result.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error(String.Format("Unable to find property: {0}", property), e);
            }
            return retProp;
        }
    }
}
