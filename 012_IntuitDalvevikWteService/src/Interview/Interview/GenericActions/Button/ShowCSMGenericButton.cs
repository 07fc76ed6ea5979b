/*
 * Binds the "showcsm" button action to a handler that asks ElectronicFilingStatus to show the
 * customer service messages. The constructor registers the handler with the resolved
 * IGenericActions, and Release removes it under the same key. The handler ignores its id and
 * arguments and returns an empty string.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Registers "showcsm", which shows the e-file customer service messages, when there are any.
    /// </summary>
    public class ShowCSMGenericButton
    {
        private const string kShowCSMVal = "showcsm";

        public ShowCSMGenericButton()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            // With no IGenericActions resolved, the button stays unregistered and no error is
            // raised.
            if (actions != null)
                actions.AddButtonHandler(kShowCSMVal, ShowCSMButtonHandler);
        }

        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kShowCSMVal);
        }

        public string ShowCSMButtonHandler(int id, Dictionary<string, string> kvp)
        {
            ElectronicFilingStatus.ShowCustomerServiceMessage();
            return string.Empty;
        }
    }
}
