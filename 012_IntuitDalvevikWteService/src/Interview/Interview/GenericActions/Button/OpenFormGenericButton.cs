using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Registers "openform", which opens the form template named by "formid" (the use case's
    /// ShowFormAsync with a template address, so the engine adds a copy to the return). A missing
    /// or empty "formid" does nothing.
    /// </summary>
    public class OpenFormGenericButton
    {
        private const string kOpenFormVal = "openform";
        private const string kFormId = "formid";

        public OpenFormGenericButton()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.AddButtonHandler(kOpenFormVal, OpenFormButtonHandler);
        }

        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kOpenFormVal);
        }

        public string OpenFormButtonHandler(int id, Dictionary<string, string> kvp)
        {
            string formId;
            if (kvp != null && kvp.TryGetValue(kFormId, out formId) && !string.IsNullOrEmpty(formId))
            {
                FormsDisplayEventArgs args = new FormsDisplayEventArgs { FormTemplateAddress = formId, DisplayName = formId };
                UseCaseMeditor.EventMediator.Publish(Commands.ShowFormAsync, this, args);
            }
            return string.Empty;
        }
    }
}
