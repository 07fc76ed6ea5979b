using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using System;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep
{
    /// <summary>
    /// Class for processing conditional elements against runtime data.
    /// </summary>
    public static class ConditionProcessor
    {
        /// <summary>
        /// A single shared instance is used for every condition; its stacks and element list are
        /// reset on each call.
        /// </summary>
        private static ConditionEvaluator eval = new ConditionEvaluator();

        /// <summary>
        /// Specifies the condition evaluator to use. This value is used to override
        /// the default way of evaluating the conditions against MapDocVar and MapDDP.
        /// </summary>
        /// <value>The evaluator.</value>
        public static Predicate<string> Evaluator 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Evaluates the condition specified by ifElement
        /// </summary>
        /// <param name="ifElement">The if element.</param>
        public static object EvaluateIf(If ifElement)
        {
            // When the condition is true, the first item is returned, so an If must hold at least
            // one item.
            if (EvaluateCondition(ifElement.Condition))
            {
                // Evaluated condition to true, proceed to process the if element
                return ((object[])(ifElement.Items))[0];
            }

            // Condition resolved to false. check if else element is defined
            // and process else element
            if (ifElement.ItemsList.Count > 1 && ifElement.ItemsList[1] is Else)
            {
                // A false condition falls through to the second item only if that item is an Else.
                return EvaluateElse((Else)ifElement.ItemsList[1]);
            }

            return null;
        }

        /// <summary>
        /// Evaluates the else.
        /// </summary>
        /// <param name="elseElement">The else element.</param>
        public static object EvaluateElse(Else elseElement)
        {
            if (elseElement.ItemsList != null && elseElement.ItemsList.Count > 0)
            {
                // An If nested inside an Else gives else-if chains, which are evaluated
                // recursively.
                if (elseElement.ItemsList[0] is If)
                {
                    return EvaluateIf((If)elseElement.ItemsList[0]);
                }

                return elseElement.ItemsList[0];
            }

            return null;
        }

        /// <summary>
        /// Evaluates the condition.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <returns></returns>
        private static bool EvaluateCondition(string condition)
        {
            // When Evaluator is set, for example by debug mode, it fully replaces the expression
            // evaluator.
            if (Evaluator == null)
            {
                lock (eval)
                {
                    return eval.EvaluateEquation(condition);
                }
            }
            else
            {
                return Evaluator(condition);
            }
        }
    }
}
