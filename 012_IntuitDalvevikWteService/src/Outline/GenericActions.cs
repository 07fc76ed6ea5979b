using System;
using System.Collections.Generic;

using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// This class is both the home of a generic controller for EasyStep/Outline 
    /// actions and a service of EasyStep.  This class is publicly published as a "service"
    /// with a "try resolve" mandate.  However, the implementation is internal to this 
    /// library and so there is no other class to worry about.
    /// 
    /// This implementation is precursory to an initial ability to have "event workflow" in the 
    /// EasyStep command/button processor.
    /// </summary>
    public class GenericActions : IGenericActions
    {
        /// <summary>
        /// Here are the common action workers for all generic button actions.  These are dictionaries
        /// keyed off of the ActionId with an Action (delegate) that will take a formset id and a
        /// set of key value pairs (ids to textbox values).
        /// </summary>
        private Dictionary<string, Func<int, Dictionary<string, string>, string>> myButtonHandlers;

        /// <summary>
        /// Here are the common action workers for all generic step actions.  These are dictionaries
        /// keyed off of the StepActionId with an Action for each step action that will take a set of key value pairs.
        /// </summary>
        private Dictionary<string, Func<Dictionary<string, string>, GenericStepResult>> myStepHandlers;

        /// <summary>
        /// Creates this object.
        /// </summary>
        public GenericActions()
        {
            myButtonHandlers = new Dictionary<string, Func<int, Dictionary<string, string>, string>>();
            myStepHandlers = new Dictionary<string, Func<Dictionary<string, string>, GenericStepResult>>();
        }

        /// <summary>
        /// Adds a button handler for 'generic' button actions.
        /// </summary>
        /// <param name="action">The action string to handle.</param>
        /// <param name="handler">The delegate (or similar) that performs the processing.
        /// Where the handler takes an int (currently this is the formset id) and a dictionary
        /// i.e. string key mapped to a string value.  The return is the resulting string value.</param>
        public void AddButtonHandler(string action, Func<int, Dictionary<string, string>, string> handler)
        {
            if (myButtonHandlers.ContainsKey(action))
            {
                myButtonHandlers[action] = handler;
            }
            else
            {
                myButtonHandlers.Add(action, handler);
            }
        }

        /// <summary>
        /// Removes a button handler.
        /// </summary>
        /// <param name="action">The action string to handle.</param>
        public void RemoveButtonHandler(string action)
        {
            if (myButtonHandlers.ContainsKey(action))
            {
                myButtonHandlers.Remove(action);
            }
        }

        /// <summary>
        /// Removes all button handlers.
        /// </summary>
        public void RemoveAllButtonHandlers()
        {
            myButtonHandlers.Clear();
        }

        /// <summary>
        /// Executes and generic action.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="id">The generic id that may be necessary as part of the execution.</param>
        /// <param name="kvps">A set of key value pairs = the parameters of the action that are needed for execution.</param>
        /// <returns>The string result of the generic action execution.</returns>
        public string ExecuteButtonAction(string action, int id, Dictionary<string, string> kvps)
        {
            string result = "";
            Func<int, Dictionary<string, string>, string> buttonHandler;

            if (myButtonHandlers.TryGetValue(action, out buttonHandler))
            {
                // we found the method - execute the method!
                result = buttonHandler(id, kvps);
                EasyStepDebugGenericActionEventArgs args = new EasyStepDebugGenericActionEventArgs();
                args.Action = action;
                args.IsGenericStep = false;
                args.IsError = false;
                args.ButtonResult = result;
                args.KeyValuePairs = kvps;

                EventMediator.Publish(EasyStepDebugTransactions.GenericAction, this, args);
            }
            else
            {
                // this is a bad thing - we cannot find the generic button action.
                string error = "Could not find managed handler for Generic Button Action: " + action;
                Map.Logger.Instance().Warn(error);
                EasyStepDebugGenericActionEventArgs args = new EasyStepDebugGenericActionEventArgs();
                args.Action = action;
                args.IsError = true;
                args.ErrorMessage = error;
                args.IsGenericStep = false;
                args.KeyValuePairs = kvps;
                EventMediator.Publish(EasyStepDebugTransactions.GenericAction, this, args);
            }
            return result;
        }

        /// <summary>
        /// Adds a step handler for 'generic' step actions.
        /// </summary>
        /// <param name="action">The action string to handle.</param>
        /// <param name="handler">The delegate (or similar) that performs the processing.
        /// Where the handler takes a dictionary
        /// i.e. string key mapped to a string value.  The return is a GenericStepResult which
        /// has two virtual values:  a bool result; and a NextResult string id for the next 
        /// result to handle.</param>
        public void AddStepHandler(string action, Func<Dictionary<string, string>, GenericStepResult> handler)
        {
            if (myStepHandlers.ContainsKey(action))
            {
                myStepHandlers[action] = handler;
            }
            else
            {
                myStepHandlers.Add(action, handler);
            }
        }

        /// <summary>
        /// Removes a step handler.
        /// </summary>
        /// <param name="action">The action string to handle.</param>
        public void RemoveStepHandler(string action)
        {
            if (myStepHandlers.ContainsKey(action))
            {
                myStepHandlers.Remove(action);
            }
        }

        /// <summary>
        /// Removes all step handlers.
        /// </summary>
        public void RemoveAllStepHandlers()
        {
            myStepHandlers.Clear();
        }

        /// <summary>
        /// Executes an action.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="keyValues">A set of key value pairs = the parameters of the action that are needed for execution.</param>
        /// <returns>The GenericStepResult result of the generic action execution.  The GenericStepResult contains a
        /// bool = Result value and a NextResult value which is the next result to handle.</returns>
        public GenericStepResult ExecuteStepAction(string action, Dictionary<string, string> keyValues)
        {
            GenericStepResult result = new GenericStepResult();
            Func<Dictionary<string, string>, GenericStepResult> stepHandler;

            if (myStepHandlers.TryGetValue(action, out stepHandler))
            {
                // we found the method - execute the method!
                result = stepHandler(keyValues);
                EasyStepDebugGenericActionEventArgs args = new EasyStepDebugGenericActionEventArgs();
                args.Action = action;
                args.IsGenericStep = true;
                args.IsError = false;
                args.StepResult = result;
                args.KeyValuePairs = keyValues;

                EventMediator.Publish(EasyStepDebugTransactions.GenericAction, this, args);

            }
            else
            {
                // this is a bad thing - we cannot find the generic step action.
                string error = "Could not find managed handler for Generic Step Action: " + action;
                Map.Logger.Instance().Warn(error);
                EasyStepDebugGenericActionEventArgs args = new EasyStepDebugGenericActionEventArgs();
                args.Action = action;
                args.IsGenericStep = true;
                args.IsError = true;
                args.ErrorMessage = error;
                args.KeyValuePairs = keyValues;
                EventMediator.Publish(EasyStepDebugTransactions.GenericAction, this, args);
            }
            return result;
        }
    }

}
