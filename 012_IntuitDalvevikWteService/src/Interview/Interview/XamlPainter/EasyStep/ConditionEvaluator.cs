/*
 * Evaluates a textual EasyStep condition such as A == 'x' AND !B to a bool against interview data.
 * ParseEquation turns the operator symbols into pipe-delimited tokens in myElements.
 * EvaluateEquation walks those tokens with FirstElement and NextElement, pushing operands and
 * operators onto two stacks and calling Evaluate to reduce them. Each reduction pushes its outcome
 * back as "True" or "False", which EvaluateProperty passes through and EvaluateResult reads, so
 * results feed later operators. The token list, both stacks and the index cursor are instance
 * state reset by each call, so calls on one instance must not overlap.
 */
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using System;
using System.Reflection;
using System.Diagnostics;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep
{
    /// <summary>
    /// Condition Evaluator
    /// </summary>
    public class ConditionEvaluator
    {
        /// <summary>
        /// list of elements to evaluate ( property and operators)
        /// </summary>
        private List<string> myElements = new List<string>();

        /// <summary>
        /// operands of the condition
        /// </summary>
        private Stack<string> myOperands = new Stack<string>();

        /// <summary>
        /// operators used in the condition
        /// </summary>
        private Stack<string> myOperators = new Stack<string>();

        /// <summary>
        /// Evaluates the equation.
        /// </summary>
        /// <param name="equation">The equation.</param>
        /// <returns></returns>
        public bool EvaluateEquation(string equation)
        {
            // A null or empty condition is false, and the stacks are not touched.
            if (string.IsNullOrEmpty(equation))
            {
                return false;
            }

            // parse the equation
            ParseEquation(equation);
            
            // Clearing here discards operands or operators left by an earlier call, such as extra
            // operands the final pop did not consume, so they cannot join this evaluation.
            myOperands.Clear();
            myOperators.Clear();

            // retrieve first element
             string element = FirstElement();
            // No tokens gives false. For example, an equation of only spaces is stripped to
            // nothing by ParseEquation.
            if ( string.IsNullOrEmpty ( element ) )
            {
                return false;
            }

            bool stillElements = true;
            while (stillElements)
            {

                // Tokens are classified by exact text. Anything that is not an operator keyword is
                // an operand, including quoted literals, numbers and earlier "True"/"False"
                // results.
                if (element == "NOT")
                {
                    // NOT is pushed without resolving anything. It waits for the operand that
                    // follows it and is reduced before a later AND/OR is pushed.
                    myOperators.Push(element);
                }
                else if (element == "AND" 
                    || element == "OR")
                {
                    // resolve expression first
                    while (myOperators.Count > 0)
                    {
                        // For A == 'x' AND !B the tokens are A, EQ, 'x', AND, NOT, B. Reaching AND
                        // reduces EQ to "True" or "False". NOT and B are then pushed, and the end
                        // of input reduces NOT and then AND.
                        Evaluate();
                    }

                    // AND and OR have equal precedence: the pending operators are resolved first, so
                    // "a AND b OR c" groups as "(a AND b) OR c".
                    myOperators.Push(element);
                }
                else if (element == "NE" ||
                        element == "EQ" ||
                        element == "GT" ||
                        element == "LT")
                {
                    // Comparison operators are pushed without reducing pending ones. They are
                    // reduced when the next AND/OR arrives or the tokens run out.
                    myOperators.Push(element);
                }
                else
                {
                    //else push the operand
                    myOperands.Push(element);
                }

                // retrieve next element
                element = NextElement();
                if ( string.IsNullOrEmpty ( element ) )
                {
                    // Only the most recently pushed operator is reduced here; the loop after the
                    // walk reduces any still pending.
                    Evaluate();
                    stillElements = false;
                }
            }

            //make sure all left over operators are resolved
            while (myOperators.Count > 0)
            {
                // Operators are popped last-in first-out. With AND then NOT pending, NOT is
                // applied to its operand before AND combines the two.
                Evaluate();
            }

            // if no other operands remaining then error occurred return false
            if (myOperands.Count <= 0)
            {
                // For example, " AND " alone parses to the single token AND. Its reduction finds
                // fewer than two operands and does nothing, leaving the operand stack empty.
                return false;
            }

            // evaluate remaining property
            string property = myOperands.Pop();
            // The last operand is normally a "True"/"False" result, which EvaluateProperty returns
            // unchanged. A bare condition such as X is instead looked up by name here.
            string propertyValue = EvaluateProperty(property);
            return EvaluateResult(propertyValue);
        }

        /// <summary>
        /// Retrieve the first element
        /// </summary>
        /// <returns></returns>
        private string FirstElement()
        {
            // Resetting the shared cursor makes each walk start at the first token. NextElement
            // advances it and returns null past the end, which EvaluateEquation treats as end of
            // input.
            index = 0;
            if ( myElements.Count == 0 )
            {
                return null;
            }

            return myElements[index];
        }

        /// <summary>
        /// retrieve the next element
        /// </summary>
        /// <returns></returns>
        private string NextElement()
        {
            index++;
            if (index >= myElements.Count)
            {
                return null;
            }

            return myElements[index];
        }

        /// <summary>
        /// evaluate the operator on the operand
        /// </summary>
        private void Evaluate()
        {
            if (myOperators.Count > 0)
            {
                // The operator is popped even when its handler then finds too few operands, so
                // such an operator is dropped without pushing a result.
                string op = myOperators.Pop();
                if (op == "NOT")
                {
                    EvaluateNot();
                }
                else if (op == "AND" ||
                    op == "OR")
                {
                    EvaluateAndOr(op);
                }
                else if (op == "EQ" ||
                        op == "NE")
                {
                    EvaluateEqualNotEqual(op);
                }
                else if (op == "GT")
                {
                    EvaluateGreaterThan(op);
                }
                else if (op == "LT")
                {
                    EvaluateLessThan(op);
                }
            }
        }

        /// <summary>
        /// evaluate the != and == operators
        /// </summary>
        /// <param name="op">the operator.</param>
        private void EvaluateEqualNotEqual(string op)
        {
            // Operands come off in reverse order: op1 is the right-hand side and op2 the left. For
            // equality the order does not change the result.
            if (myOperands.Count >= 2)
            {
                string op1 = myOperands.Pop();
                string property1Value;
                // An operand starting with a single quote is a literal, and every quote in it is
                // removed, so 'abc' becomes abc. Any other operand, including a pushed result,
                // goes through EvaluateProperty.
                if (op1[0] != '\'')
                {
                    property1Value = EvaluateProperty(op1);
                }
                else
                {
                    property1Value = op1.Replace("'", "");
                }

                string op2 = myOperands.Pop();
                string property2Value;
                if (op2[0] != '\'')
                {
                    property2Value = EvaluateProperty(op2);
                }
                else
                {
                    property2Value = op2.Replace("'", "");
                }


                bool result;

	            if (op == "EQ")
                {
                    // Values compare as strings with case-sensitive ordinal equality, so "1" and
                    // "01" are not equal.
                    result = (property1Value == property2Value);
                }
                else
                {
                    result = (property1Value != property2Value);
                }

                // The bool goes back on the operand stack as "True" or "False" so that the next
                // operator can consume it.
                myOperands.Push(result.ToString());

                if (Logger.Instance().IsDebugEnabled())
                {
                    Logger.Instance().Debug(
                        string.Format(
                            "Evaluate {0}[{1}] {2} {3}[{4}] with result {5}",
                            op1,
                            property1Value,
                            op,
                            op2,
                            property2Value,
                            result));
                }		
            }
        }

        /// <summary>
        /// evaluate the > operator
        /// </summary>
        /// <param name="op">The operator.</param>
        private void EvaluateGreaterThan(string op)
        {
            if (myOperands.Count >= 2)
            {
                // Unlike equality, an operand here is looked up only if it contains '(' or
                // "[Bind". Other text, number or plain name, is parsed directly as an integer.
                string op1 = myOperands.Pop();
                string property1RawValue;
                if (op1.Contains('(') ||
                    op1.Contains("[Bind"))
                {
                    property1RawValue = EvaluateProperty(op1);
                }
                else
                {
                    property1RawValue = op1;
                }
                int property1Value = 0;
                // When int.TryParse fails, the out value is 0. So for A > 5 with a plain name A,
                // the comparison becomes 0 > 5, which is false.
                int.TryParse(property1RawValue, out property1Value);

                string op2 = myOperands.Pop();
                string property2RawValue;
                if (op2.Contains('(') ||
                    op2.Contains("[Bind"))
                {
                    property2RawValue = EvaluateProperty(op2);
                }
                else
                {
                    property2RawValue = op2;
                }
                int property2Value = 0;
                int.TryParse(property2RawValue, out property2Value);

                bool result;

                if (op == "GT")
                {
                    // op2 was pushed first, so it is the left side. For 7 > 3, op1 is 3 and op2 is
                    // 7, giving true.
                    result = (property2Value > property1Value);
                }
                else
                {
                    result = false;
                }

                myOperands.Push(result.ToString());

                if (Logger.Instance().IsDebugEnabled())
                {
                    Logger.Instance().Debug(
                        string.Format(
                            "Evaluate {0}[{1}] {2} {3}[{4}] with result {5}",
                            op1,
                            property1Value,
                            op,
                            op2,
                            property2Value,
                            result));
                }
            }
        }

         /// <summary>
        /// evaluate the less than operator
        /// </summary>
        /// <param name="op">The operator.</param>
        private void EvaluateLessThan(string op)
        {
            // Mirrors EvaluateGreaterThan, with the same lookup rule and integer parsing.
            if (myOperands.Count >= 2)
            {
                string op1 = myOperands.Pop();
                string property1RawValue;
                if (op1.Contains('(') ||
                    op1.Contains("[Bind"))
                {
                    property1RawValue = EvaluateProperty(op1);
                }
                else
                {
                    property1RawValue = op1;
                }
                int property1Value = 0;
                int.TryParse(property1RawValue, out property1Value);

                string op2 = myOperands.Pop();
                string property2RawValue;
                if (op2.Contains('(') ||
                    op2.Contains("[Bind"))
                {
                    property2RawValue = EvaluateProperty(op2);
                }
                else
                {
                    property2RawValue = op2;
                }
                int property2Value = 0;
                int.TryParse(property2RawValue, out property2Value);

                bool result;

                if (op == "LT")
                {
                    // Same order as GT: for 2 < 9, op2 is 2 and op1 is 9, so the result is true.
                    result = (property2Value < property1Value);
                }
                else
                {
                    result = false;
                }

                myOperands.Push(result.ToString());

                if (Logger.Instance().IsDebugEnabled())
                {
                    Logger.Instance().Debug(
                        string.Format(
                            "Evaluate {0}[{1}] {2} {3}[{4}] with result {5}",
                            op1,
                            property1Value,
                            op,
                            op2,
                            property2Value,
                            result));
                }
            }
        }

        /// <summary>
        /// evaluate the And/Or operator
        /// </summary>
        /// <param name="op">The operator.</param>
        private void EvaluateAndOr(string op)
        {
            if (myOperands.Count >= 2)
            {
                // Each operand is resolved and then read as a boolean, so a plain property name
                // works directly as an AND/OR operand. A pushed "True"/"False" result passes
                // through EvaluateProperty unchanged.
                string op1 = myOperands.Pop();
                string property1 = EvaluateProperty(op1);
                bool operand1 = EvaluateResult(property1);

                string op2 = myOperands.Pop();
                string property2 = EvaluateProperty(op2);
                bool operand2 = EvaluateResult(property2);

                bool result;

                if (op == "AND")
                {
                    // Both operands have already been resolved by this point, so both property
                    // lookups happen even when the first decides the result.
                    result = operand1 && operand2;
                }
                else 
                {
                    result = operand1 || operand2;
                }

                myOperands.Push(result.ToString());

                if ( Logger.Instance().IsDebugEnabled() )
                {
                    Logger.Instance().Debug(
                        string.Format(
                            "Evaluate {0}[{1}] {2} {3}[{4}] with result {5}", 
                            op1, 
                            operand1, 
                            op, 
                            op2, 
                            operand2, 
                            result));
                }
            }
        }

        /// <summary>
        /// evaluate the Not operator
        /// </summary>
        private void EvaluateNot()
        {
            if (myOperands.Count > 0)
            {
                // The operand is resolved and read the same way as an AND/OR operand. For example,
                // a property whose value is 0 becomes "True" after negation.
                string op = myOperands.Pop();
                string strProperty = EvaluateProperty(op);
                bool property = EvaluateResult(strProperty);
                bool result = !property;
                myOperands.Push(result.ToString());
                if (Logger.Instance().IsDebugEnabled())
                {
                    Logger.Instance().Debug(
                        string.Format(
                            "Evaluate !({0}[{1}]) with result {2}", 
                            op, 
                            property, 
                            result));
                }
            }
        }

        /// <summary>
        /// Evaluates the result.
        /// </summary>
        /// <param name="result">The result as string</param>
        /// <returns></returns>
        private bool EvaluateResult(string result)
        {
            // StartsWith ignores case here. "True", "true", "1" and "10" count as true, while
            // "False", "0", the empty string and anything else are false.
            if ( ! (result.StartsWith("TRUE", true, CultureInfo.InvariantCulture) ||
                result.StartsWith("1", true, CultureInfo.InvariantCulture) ) )
            {
                return false;
            }

            // condition valid
            return true;
        }

        /// <summary>
        /// Parses the equation.
        /// </summary>
        /// <param name="equation">The equation to be parsed</param>
        private void ParseEquation(string equation)
        {
            // The replacement order matters. AND/OR are tokenized while they still have their
            // surrounding spaces, before all spaces are removed. "!=" is replaced before "not(",
            // "!(" and "!", so its '!' is not read as NOT.
            myElements.Clear();

            // process AND operator
            equation = equation.Replace(" AND ", "|AND|");

            // process OR operator
            equation = equation.Replace(" OR ", "|OR|");

            //Remove all spaces
            equation = equation.Replace(" ", "");

            // process NOT equal operator ...
            equation = equation.Replace("!=", "|NE|");

            // process EQUAL operator ...
            equation = equation.Replace("==", "|EQ|");

            // process NOT operator could have following parentheses ...
            equation = equation.Replace("not(", "|NOT|");
            // The parenthesized NOT forms are replaced before the bare "!", so their opening
            // parenthesis is consumed with the keyword; "!(A)" becomes "|NOT|A)".
            equation = equation.Replace("!(", "|NOT|");

            // but also could just be !....
            equation = equation.Replace("!", "|NOT|");

            // handle the case where NOT with parentheses is followed by a paren in other region
            equation = equation.Replace("))", ")");

             // process GT operator
            equation = equation.Replace(">", "|GT|");

            // process LT operator
            equation = equation.Replace("<", "|LT|");
          
            // now split
            string[] elements = equation.Split('|');
            // Split yields empty strings where delimiters touch or start the text: "|NOT|A" gives
            // "", "NOT", "A". Those are skipped, so every stored element is non-empty, which the
            // op1[0] checks rely on.
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i] = elements[i].Replace("|", "");
                if (!string.IsNullOrEmpty(elements[i]))
                {
                    myElements.Add(elements[i]);
                }
            }
        }

        /// <summary>
        /// Evaluates the property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        private string EvaluateProperty(string property)
        {
            // The case-insensitive "true"/"false" prefix checks let pushed results such as "True"
            // and "False" come back unchanged instead of being looked up.
            if (property.StartsWith("true", true, CultureInfo.InvariantCulture))
            {
                return property;
            }

            if (property.StartsWith("false", true, CultureInfo.InvariantCulture))
            {
                return property;
            }

            if (property.StartsWith("[Bind"))
            {
                return EvaluateManagedBinding(property);
            }
            else
            {
                // Any other operand is looked up by name through the IInterview resolved from the
                // IoC container on each call.
                return Factory.Ioc.Resolve<IInterview>().GetEasyStepProperty(property);
            }            
        }

        /// <summary>
        /// Evaluates Managed Binding. This is invoked when binding is specified as [Bind &lt;Namespace&gt;.&lt;ClassName&gt;.&lt;FunctionName&gt;]. This method call the Function as
        /// per the passed in arguments and returns the returned object as string. The function called must return a string
        /// </summary>
        /// <param name="property">Name of MAP property</param>
        /// <returns>Returned Map property</returns>
        public virtual string EvaluateManagedBinding(string property)
        {            
            string retProp = "";
            
            try
            {
                string functionName = "";
                string className = "";

                // ParseFunctionBinding fills both strings by reference. The value in functionName
                // is used as the type name for Type.GetType, and className as the member invoked.
                FunctionBindingParser.ParseFunctionBinding(property, ref functionName, ref className);

                Type tt = Type.GetType(functionName);
                // The member is invoked with no target and no arguments, and its return value is
                // cast to string.
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.InvokeMethod;
                retProp = (string)tt.InvokeMember(className, flags, null, null, null);
            }
            catch (Exception ex)
            {
                // Any failure lands here, for example Type.GetType returning null for an unknown
                // type or a non-string return value. It is logged at Warn and published as a debug
                // alert.
                string message = $"ConditionEvaluatorEvaluateManagedBinding() - Failed to call to function: {property}";
                
                // Log Exception with Warning Level
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, message);
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, "Exception details:");
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, ex);
                
                // Show message
                ServiceMediator.CommandMediator.Publish(ServiceCommands.DebugAlertPrompt, this, new Map.UI.AlertEventArgs(message));
            }
            // After a failure this is still the empty string, so EvaluateResult reads it as false
            // and equality compares it as "".
            return retProp;
        }

        /// <summary>
        /// Index pointing to the currently parsed element.
        /// </summary>
        private int index;
    }
}
