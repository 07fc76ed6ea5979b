/*
 * The constructor adds one handler under an action key to the IGenericActions resolved from Ioc,
 * and Release removes it by that same key. Release is the only way to stop this instance from
 * handling clicks. With no registry resolved, neither call has any effect.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Registers "gotoform", which shows the form copy named by "formid" in forms mode (the use
    /// case's ShowFormAsync). A missing or empty "formid" does nothing.
    /// </summary>
    public class GoToFormGenericButton
    {
        private const string kGoToFormVal = "gotoform";
        private const string kFormId = "formid";

        public GoToFormGenericButton()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.AddButtonHandler(kGoToFormVal, GoToFormButtonHandler);
        }

        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kGoToFormVal);
        }

        public string GoToFormButtonHandler(int id, Dictionary<string, string> kvp)
        {
            string formId;
            // One form id fills the form address, the copy address and the display name alike. For
            // example, formid="X1" asks for the copy addressed X1, shown under the name X1.
            if (kvp != null && kvp.TryGetValue(kFormId, out formId) && !string.IsNullOrEmpty(formId))
            {
                FormsDisplayEventArgs args = new FormsDisplayEventArgs { FormAddress = formId, FormCopyAddress = formId, DisplayName = formId };
                // Publishing hands the request to the use case layer. The handler returns an empty
                // string whether or not anything was published.
                UseCaseMeditor.EventMediator.Publish(Commands.ShowFormAsync, this, args);
            }
            return string.Empty;
        }
    }
}
