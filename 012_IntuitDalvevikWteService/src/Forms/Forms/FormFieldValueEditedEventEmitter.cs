/*
 * Holds one static event that is raised whenever a form field value has been edited, so code with
 * no reference to a given view model can still hear about changes.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms
{
    public class FormFieldValueEditedEventEmitter
    {        
        /// <summary>
        /// Static, so handlers stay referenced until they are removed.
        /// </summary>
        public static event EventHandler FormFieldValueEdited;

        public static void NotifyFormFieldValueEdited(object sender, FormFieldValueEventArgs args)
        {
            // Raising is skipped when no handler is attached, since invoking a null event would
            // throw.
            if (FormFieldValueEdited != null)
            {
                FormFieldValueEdited(sender, args);
            }
        }
    }
}
