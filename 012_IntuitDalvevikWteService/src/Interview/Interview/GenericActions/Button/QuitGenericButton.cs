/*
 * Binds the "quit" script action to EasyStepActions.ExitApplication. It registers on construction
 * and unregisters in Release, through the IGenericActions resolved from Ioc. Both steps are
 * skipped when no registry is resolved.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Registers "quit", which asks the application to exit (the use case's ExitApplication).
    /// </summary>
    public class QuitGenericButton
    {
        private const string kQuitVal = "quit";

        public QuitGenericButton()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.AddButtonHandler(kQuitVal, QuitButtonHandler);
        }

        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kQuitVal);
        }

        public string QuitButtonHandler(int id, Dictionary<string, string> kvp)
        {
            // The three empty strings go to ExitApplication as they are. The click's id and
            // key-value pairs play no part in the call.
            EasyStepActions.ExitApplication(string.Empty, string.Empty, string.Empty);
            return string.Empty;
        }
    }
}
