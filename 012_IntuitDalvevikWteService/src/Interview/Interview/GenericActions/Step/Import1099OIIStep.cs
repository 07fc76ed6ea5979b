/*
 * Registers under "import1099oii" a step handler that builds an OIIUC for the 1099 import workflow
 * when OIIHandler reports no signed-in user. It then publishes ShowOIIWindow with that control as
 * the overlay content. In every case the step returns handled with Resume set, so the interview is
 * not held at this step. The constructor and Release add and remove the handler by the same key,
 * and both do nothing when no IGenericActions resolves.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.OII;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.Overlay;
using Intuit.Dalvevik.Wte.Service.Resources;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    /// <summary>
    /// Registers "import1099oii", which asks a user who is not signed in to sign in (the sign-in
    /// overlay, for the 1099 import) before the 1099 import goes on.
    /// </summary>
    public class Import1099OIIStep
    {
        private const string kImport1099OII = "import1099oii";

        public Import1099OIIStep()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.AddStepHandler(kImport1099OII, Import1099OIIStepHandler);
            }
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.RemoveStepHandler(kImport1099OII);
            }
        }

        public GenericStepResult Import1099OIIStepHandler(Dictionary<string, string> keyValuePairs)
        {
            // A signed-in user skips the overlay entirely.
            if (!OIIHandler.IsUserSignedIn)
            {
                OIIUC oiiUC = new OIIUC
                {
                    WorkflowText = XAML_Resource.oiiLoginText,
                    OIITopicType = TopicType.Import1099,
                    Workflow = "Import1099"
                };
                // The overlay goes out through the command mediator with no sender, and the result
                // returned below does not depend on how sign-in ends.
                ServiceMediator.CommandMediator.Publish(ServiceCommands.ShowOIIWindow, null, new ShowAppOverlayEventArgs { OverlayContent = oiiUC });
            }
            return new GenericStepResult { Handled = true, Resume = true };
        }
    }
}
