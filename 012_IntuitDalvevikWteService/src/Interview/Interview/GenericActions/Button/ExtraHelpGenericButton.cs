/*
 * Hooks an "extrahelp" button handler into the generic-actions service when constructed and
 * unhooks it in Release, skipping both when that service does not resolve. On a click, the handler
 * takes the "topic" value from the host's key/value map and hands it to the extra-help service for
 * display. A null map or missing key does nothing, and the handler always returns an empty string.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Outline;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Handles event called from the host to
    /// pop up the extra help content.
    /// </summary>
    class ExtraHelpGenericButton
    {
        public const string kValExtraHelp = "extrahelp";

        private IExtraHelp myExtraHelpService = null;
        private string topic = string.Empty;

        public ExtraHelpGenericButton()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.AddButtonHandler(kValExtraHelp, ExtraHelpButtonHandler);
        }

        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kValExtraHelp);
        }

        public string ExtraHelpButtonHandler(int id, Dictionary<string, string> kvp)
        {
            if(kvp != null && kvp.ContainsKey("topic"))
            {
                this.topic = kvp["topic"];
                // Resolved on each click; when it comes back null the topic is still stored but
                // nothing is shown.
                myExtraHelpService = Ioc.TryResolve<IExtraHelp>();

                if (myExtraHelpService != null)
                    myExtraHelpService.DisplayExtraHelp(this.topic);               
            }
            return string.Empty;
        }

    }

}
