/*
 * Holds the values a collision dialog shows when an imported amount meets existing data, and
 * records the user's choice. One constructor fills the field-collision values: description,
 * amount, the value's label, the import value and the existing value. Another fills the
 * table-collision values: description, amount and a list of form or table names. The parameterless
 * constructor fills sample data, and only in design mode. Resolution starts as Cancel;
 * ActionCommand sets Add, Replace or Skip from its string parameter and then raises RequestClose,
 * which the windows use to close themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Import.Import.ViewModel
{
    public class ResolveImportCollisionVM : ViewModelBase
    {
        /// <summary>
        /// Starts with an empty handler, so invoking it before any window subscribes does nothing.
        /// </summary>
        public event EventHandler RequestClose = delegate { };

        public string ImportableDescription { get; private set; }
        public string ImportableAmount { get; private set; }

        public string ValueDescription { get; private set; }
        public string ImportValue { get; private set; }
        public string ExistingFieldValue { get; private set; }

        public IList<string> FormOrTableNameList { get; private set; }

        /// <summary>
        /// Stays Cancel unless ExecuteAction receives a known action, so a dialog closed any other
        /// way reports Cancel.
        /// </summary>
        public CollisionResolution Resolution { get; private set; }

        public ResolveImportCollisionVM()
        {
            // Sample values are used only at design time. At run time this constructor leaves
            // every display property null.
            if (IsInDesignMode)
            {
                BuildDesignData();
            }
            Resolution = CollisionResolution.Cancel;
        }

        public ResolveImportCollisionVM(string importableDescription, 
                                        string importableAmount, 
                                        string valueDescription, 
                                        string importValue, 
                                        string existingFieldValue)
        {
            ImportableDescription = importableDescription;
            ImportableAmount = importableAmount;
            ValueDescription = valueDescription;
            ImportValue = importValue;
            ExistingFieldValue = existingFieldValue;
            Resolution = CollisionResolution.Cancel;
        }

        public ResolveImportCollisionVM(string importableDescription, 
                                        string importableAmount, 
                                        IList<string> formOrTableNameList)
        {
            ImportableDescription = importableDescription;
            ImportableAmount = importableAmount;
            FormOrTableNameList = formOrTableNameList;
            Resolution = CollisionResolution.Cancel;
        }

        private void BuildDesignData()
        {
            this.ImportableDescription = "Cost Basis";
            this.ImportableAmount = "100";
            this.ValueDescription = "Capital Gain";
            this.ImportValue = "120";
            this.ExistingFieldValue = "200";
            List<string> formOrTableNameList = new List<string>() { "One", "Two" };
            this.FormOrTableNameList = formOrTableNameList;
        }

        private RelayCommand<string> myActionCommand;
        public ICommand ActionCommand
        {
            get
            {
                return myActionCommand ?? (myActionCommand = new RelayCommand<string>(
                                 (o) =>
                                 {
                                     ExecuteAction(o);
                                 }));
            }
        }

        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("Execute Action: {0}", param));
            }

            // Matching is exact and case-sensitive. Any other parameter, such as "Cancel" or null,
            // leaves Resolution unchanged but still closes the dialog.
            if (param == "Add")
            {
                Resolution = CollisionResolution.Add;
            }
            else if (param == "Replace")
            {
                Resolution = CollisionResolution.Replace;
            }
            else if (param == "Skip")
            {
                Resolution = CollisionResolution.Skip;
            }

            if (RequestClose != null)
            {
                RequestClose.Invoke(this, new EventArgs());
            }
        }
    }
}
