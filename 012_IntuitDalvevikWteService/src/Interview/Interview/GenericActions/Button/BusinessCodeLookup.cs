/*
 * Adds a business code lookup to the generic action buttons: the constructor registers
 * PerformLookup under the bizcodelookup key when IGenericActions resolves, and Release removes it.
 * A click opens a modal lookup dialog owned by the application's main window and turns the chosen
 * code into a SetFieldValue command string.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.UseCase;
using static Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
	public class BusinessCodeLookup
	{
        const string kBizCodeVal = "bizcodelookup";

        public BusinessCodeLookup()
		{
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.AddButtonHandler(kBizCodeVal, PerformLookup);
		}
        
        /// <summary>
        /// called when the button needs to be released and all its associated resources
        /// </summary>
        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kBizCodeVal);
        }

        public string PerformLookup(int id, Dictionary<string, string> kvps)
        {
            
            BusinessCodeLookupDialog bizLookup = new BusinessCodeLookupDialog();
            bizLookup.Owner = System.Windows.Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, so BusinessCode is read only once the
            // user has finished.
            bizLookup.ShowDialog();

            return BuildResult(kvps, bizLookup.BusinessCode);
        }

        /// <summary>
        /// Returns an empty string when the dialog left no code. Unlike the attach button, this
        /// uses the field value whole, so field Form1.Code with code 7389 gives
        /// SetFieldValue^Form1.Code^7389.
        /// </summary>
        internal string BuildResult(Dictionary<string, string> kvps, string businessCode)
        {
            if (string.IsNullOrEmpty(businessCode))
            {
                return string.Empty;
            }

            string field = "";

            if (kvps.ContainsKey("field"))
                field = kvps["field"];
            return "SetFieldValue^" + field + "^" + businessCode;
        }



    }
}
