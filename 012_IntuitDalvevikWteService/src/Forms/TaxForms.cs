using System;
using System.Collections.Generic;
using System.Linq;

using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Forms.Forms;
using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// TaxForms - Provides external access to the display of forms.
    /// </summary>
    public class TaxForms : IForms
    {
        #region Singleton members
        /// <summary>
        /// Gets/Sets the singleton instance of the TaxForms object.
        /// </summary>
        public static TaxForms Instance { get; set; }
        #endregion

        #region Construction 

        /// <summary>
        /// Create an TaxForms sub system.
        /// </summary>
        public TaxForms(IFormsAccessor accessor)
        {
            // A null accessor leaves the field unset, so the FormsAccessor getter below creates a
            // CoreFormsAccessor on first use; the parameterless constructor relies on this.
            if (accessor != null)
            {
                FormsAccessor = accessor;
            }

            // Hook the display to notify UI to display
            FormsAccessor.Forms.DisplayForm += new EventHandler<FormsDisplayEventArgs>(Forms_DisplayForm);

            // Hook the display to notify UI to display
            FormsAccessor.Forms.CloseAllOpenedForms += new EventHandler<EventArgs>(Forms_CloseAllOpenedForms);
            
            // Hook the display to notify UI to display itemization
            FormsAccessor.Forms.DisplayItemization += new EventHandler<ItemizationDisplayEventArgs>(Forms_DisplayItemization);

            // Hook the display to notify UI to display itemization
            FormsAccessor.Forms.RefreshFormErrors += new EventHandler<EventArgs>(Forms_RefreshFormErrors); 
            
            // Hook the display to notify UI to display itemization
            FormsAccessor.Forms.DebugMenuPromptUser += new EventHandler<EventArgs>(Forms_DebugMenuPromptUser);  
            
            // The local is never read; only touching FormsService.Instance matters, so that its
            // instance exists before any forms event is raised.
            IFormsService forms = FormsService.Instance; // Dummy to instantiate.
            
        }

        /// <summary>
        /// Chains to the main constructor with null, which means the default CoreFormsAccessor is
        /// used.
        /// </summary>
        public TaxForms()
            : this(null)
        {

        }

        /// <summary>
        /// Raises DisplayForm directly with this object as sender. With no subscriber the event is
        /// null and the call throws NullReferenceException.
        /// </summary>
        public void FireDisplayForm(FormsDisplayEventArgs e)
        {
            DisplayForm(this, e);
        }

        /// <summary>
        /// [UIFramework code] Convenience method only. Currently not used.
        /// Call Forms_DisplayItemization private here.
        /// </summary>
        /// <param name="e"></param>
        public void FireDisplayItemization(ItemizationDisplayEventArgs e)
        {
            // Goes through the private handler, not the event, so the form address gets the same
            // field and element suffix as engine-raised itemizations.
            Forms_DisplayItemization(this, e);
        }


        #endregion

        #region Accessors

        /// <summary>
        /// Property to get the set the Accessor to Forms engine.
        /// </summary>
        public IFormsAccessor FormsAccessor
        {
            get
            {
                // Created lazily, so a null set later is replaced by a fresh CoreFormsAccessor on
                // the next read, and not by the previous accessor.
                if (myFormsAccessor == null)
                {
                    myFormsAccessor = new CoreFormsAccessor();
                }
                return myFormsAccessor;
            }
            set
            {
                myFormsAccessor = value;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Public event fired when a form is about to be displayed.
        /// Otherwise known to as "ShowForm1040Summary".
        /// </summary>
        public event EventHandler<FormsDisplayEventArgs> DisplayForm;

        /// <summary>
        /// Public event fired when opened forms should be closed.
        /// </summary>
        public event EventHandler<EventArgs> CloseAllOpenedForms;

        /// <summary>
        /// Public event fired when form errors have changed and should be refreshed
        /// </summary>
        public event EventHandler<EventArgs> RefreshFormErrors;

        /// <summary>
        /// Public event fired when an itemization is about to be displayed.
        /// Otherwise known to as "ShowItemization".
        /// </summary>
        public event EventHandler<ItemizationDisplayEventArgs> DisplayItemization;

        /// <summary>
        /// Public event fired by the Debug menu when prompting the user for print or no print.
        /// Hosts are expected to listen for DebugMenuPromptUser and then call
        /// DebugMenuFillAllFields() with their answer.
        /// </summary>
        public event EventHandler<EventArgs> DebugMenuPromptUser;
        #endregion

        #region Public methods and Properties

        public TaxHistoryData TaxHistory 
        {
            get
            {
                return FormsAccessor.Forms.TaxHistory;
            }
            set
            {
                FormsAccessor.Forms.TaxHistory = value;
            }
         }

        public string GetStateTaxSummaryForm()
        {
            return FormsAccessor.Forms.GetStateTaxSummaryForm();
        }

        public string GetTaxHistoryForm()
        {
            return FormsAccessor.Forms.GetTaxHistoryForm();
        }

        public string GetFormId(string formCopyAddress)
        {
            return FormsAccessor.Forms.GetFormId(formCopyAddress);
        }

        public ICollection<GroupCopyErrorItem> GroupCopyErrors
        {
            get
            {
                // TryResolve is used so that a missing data model service gives null here and not
                // an exception; callers must handle a null collection.
                ITaxDataModelService tdm = Ioc.TryResolve<ITaxDataModelService>();
                if (tdm != null)
                {
                    return tdm.GroupCopyErrors;
                }

                return null;
            }
        }

        public ICollection<GroupCopyErrorItem> GroupCopyWarnings
        {
            get
            {
                // Same null contract as GroupCopyErrors: null when no ITaxDataModelService is
                // registered.
                ITaxDataModelService tdm = Ioc.TryResolve<ITaxDataModelService>();
                if (tdm != null)
                {
                    return tdm.GroupCopyWarnings;
                }

                return null;
           }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Relays form display events to UI level.
        /// </summary>
        private void Forms_DisplayForm(object sender, FormsDisplayEventArgs e)
        {
            // The display, itemization and debug prompt relays invoke the public event with no null
            // check, so the UI must subscribe to those events before the engine raises them, or the
            // relay throws.
            DisplayForm(sender , e);
        }

        /// <summary>
        /// Relays close all open forms event to UI Level.
        /// </summary>
        private void Forms_CloseAllOpenedForms(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = CloseAllOpenedForms;
            if (handler != null) handler(sender, e);
        }

        /// <summary>
        /// Relays itemization display events to UI level.
        /// </summary>
        private void Forms_DisplayItemization(object sender,
        ItemizationDisplayEventArgs e)
        {
            // The suffix is added only when the address has exactly one run of '$' characters. For
            // example "F1040$3" becomes "F1040$3$2$0" with FieldIndex 2 and ElementIndex 0. An
            // address already holding three parts is left as is, so relaying twice does not append
            // again.
            if ((e != null) && (e.FormAddress != null))
            {
                // The pattern "\$+" counts runs, not single characters, so "A$$B" counts as one
                // match.
                MatchCollection formIdMatchCollection = Regex.Matches(e.FormAddress.ToString(), "\\$+");
                if (formIdMatchCollection.Count == 1)
                {
                    e.FormAddress += "$" + e.FieldIndex.ToString() + "$" + e.ElementIndex.ToString();
                }
            }
            DisplayItemization(sender, e);
        }

        /// <summary>
        ///  Relays refresh errors event to UI level.
        /// </summary>
        private void Forms_RefreshFormErrors(object sender,
        EventArgs e)
        {
            EventHandler<EventArgs> handler = RefreshFormErrors;
            if (handler != null) handler(sender, e);
        }

        /// <summary>
        ///  Relays the debug menu prompt user for print or no print event to UI level.
        /// </summary>
        private void Forms_DebugMenuPromptUser(object sender,
        EventArgs e)
        {
            DebugMenuPromptUser(sender, e);
        }
        #endregion

        #region Member Variables
        IFormsAccessor myFormsAccessor;
        #endregion

        #region Print and debug API - forms debug menu item, called from Host GUI level
        /// <summary>
        ///  Fills all the data model fields with random text, including checkboxes marked as:
        ///  checkbox="no-data-text:NODATA,data-text:DATA"
        ///  for display on a given form. Form must be unlocked and editable, there must be an
        ///  instance of FormSummary running, and the Debug menu item host must have subscribed
        ///  to the event:
        ///        ServiceLayer.FormsAccessor.Forms.DebugMenuPromptUser
        ///  and asked the user for their print or no print preference.
        /// 
        ///  GUI code is to get the form address with TP_GetSelectedForm and then call
        ///  EnableDebugMenuFillAll()
        ///  
        ///  If true is returned, then they are expected to listen for the debug menu prompt request
        ///  and then call back into EngineLayer with the result of that prompt.
        /// 
        /// </summary>
        /// <returns></returns>
        public bool EnableDebugMenuFillAll(string FormAddress)
        {
            // The host must call this first and subscribe to DebugMenuPromptUser before calling
            // DebugMenuFillAllFields, as the summary above describes.
            return FormsAccessor.Forms.EnableDebugMenuFillAll(FormAddress);
        }

        /// <summary>
        ///  Fills all the data model fields with random text. Supports normal and label fields,
        ///  as well as text-valued checkboxes such as:
        ///  checkbox="no-data-text:NODATA,data-text:DATA".
        /// 
        ///  This version must ONLY be called as a result of the Debug menu / shortcut keystroke
        ///  code described above. 
        /// 
        ///  The PrintCheckboxFlag will be true if the user opts to include random text in checkboxes.
        ///  Regardless of this flag, ALL non-checkbox fields will be randomized.
        /// </summary>
        /// <param name="PrintCheckboxFlag"></param>
        /// <param name="FormAddress"></param>
        public void DebugMenuFillAllFields(bool PrintCheckboxFlag, string FormAddress)
        {
            FormsAccessor.Forms.DebugMenuFillAllFields(PrintCheckboxFlag, FormAddress);
        }
        #endregion
    }
}
