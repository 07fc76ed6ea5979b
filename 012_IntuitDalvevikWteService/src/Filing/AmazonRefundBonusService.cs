/*
 * Reads and writes a refund-bonus allocation held in tax-form fields through ITaxDataModelService.
 * Callers first set field addresses with the Set...FieldAddress methods. Each property then reads
 * its field as text and parses it with GetDoubleValue, returning 0, or an empty string, while the
 * service or the address is missing. Writing BonusAllocation passes the value through
 * NormalizeAmount. NormalizeAmount reads the increment and maximum fields to clamp the value and
 * round it down before it is stored as a string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Persistence;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
    public class AmazonRefundBonusService : IAmazonRefundBonusService
    {
        #region Public Static Fileds
        /// <summary>
        /// This is the attribute name passed to NamedValue when looking up the federal refund.
        /// </summary>
        public static string kRefundFieldAttribute = "Refund";
        #endregion

        #region Private Fields
        /// <summary>
        /// Each address stays null until its setter runs. Every property checks its own address
        /// independently, so a partly configured service still answers for the fields that are set.
        /// </summary>
        FormFieldAddress myMaxRefundBonusFieldAddress = null;
        FormFieldAddress myRefunBonusIncrementFieldAddress = null;
        FormFieldAddress myRefundBonusFieldAddress = null;
        FormFieldAddress myRefundBonusPercentFieldAddress = null;
        FormFieldAddress myHyperHelpIdFieldAddress = null;
        ITaxDataModelService myTaxDataModelService = null;
        #endregion

        #region Constructor and Dispose

        public AmazonRefundBonusService()
        {
            // TryResolve may yield null. Every getter then returns its fallback, and the
            // BonusAllocation setter does nothing.
            myTaxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
        }

        /// <summary>
        /// This is the Dispose method that the Map MEF system recognizes, and calls
        /// when the object is no longer needed.
        /// </summary>
        /// <returns></returns>
        private bool Dispose()
        {
            // Clearing the service and the addresses returns the object to its unconfigured state,
            // where getters return fallbacks and the setter does nothing.
            myMaxRefundBonusFieldAddress = null;
            myRefunBonusIncrementFieldAddress = null;
            myRefundBonusFieldAddress = null;
            myRefundBonusPercentFieldAddress = null;
            myHyperHelpIdFieldAddress = null;
            myTaxDataModelService = null;

            return true;
        }

        #endregion

        #region Public Properties

        public double MaxBonusAllocation
        {
            get
            {
                if (myTaxDataModelService != null && myMaxRefundBonusFieldAddress != null)
                {
                    string stringValue = myTaxDataModelService.GetFormFieldValue(myMaxRefundBonusFieldAddress.FormId, myMaxRefundBonusFieldAddress.FieldId, myMaxRefundBonusFieldAddress.ElementIndex);
                    return GetDoubleValue(stringValue);

                }

                return 0;
            }
        }

        public double BonusAllocationIncrement
        {
            get
            {
                if (myTaxDataModelService != null && myRefunBonusIncrementFieldAddress != null)
                {
                    string stringValue = myTaxDataModelService.GetFormFieldValue(myRefunBonusIncrementFieldAddress.FormId, myRefunBonusIncrementFieldAddress.FieldId, myRefunBonusIncrementFieldAddress.ElementIndex);
                    return GetDoubleValue(stringValue);

                }

                return 0;
            }
        }

        public double BonusAllocation
        {
            get
            {
                if (myTaxDataModelService != null && myRefundBonusFieldAddress != null)
                {
                    string stringValue = myTaxDataModelService.GetFormFieldValue(myRefundBonusFieldAddress.FormId, myRefundBonusFieldAddress.FieldId, myRefundBonusFieldAddress.ElementIndex);
                    return GetDoubleValue(stringValue);
                }

                return 0;
            }
            set
            {
                if (myTaxDataModelService != null && myRefundBonusFieldAddress != null)
                {
                    // For example, with increment 25 and maximum 500, setting 130 stores 125,
                    // setting 10 stores 0, and setting 600 stores 500.
                    double normalizeValue = NormalizeAmount(value);
                    myTaxDataModelService.SetFormFieldValue(myRefundBonusFieldAddress.FormId, myRefundBonusFieldAddress.FieldId, myRefundBonusFieldAddress.ElementIndex, normalizeValue.ToString());
                }
            }
        }

        public double NormalizeAmount(double amount)
        {
            // If the increment is 0 this test fails for any non-negative amount, and the amount
            // is then kept below without rounding. If a field reads as NaN, every comparison is false.
            if (amount < this.BonusAllocationIncrement)
            {
                return 0;
            }
            // The cap is returned as is, without rounding to the increment. A maximum of 510 with
            // increment 25 therefore stores 510.
            if (amount > this.MaxBonusAllocation)
            {
                return this.MaxBonusAllocation;
            }

            double increment = this.BonusAllocationIncrement;
            // Subtracting the remainder rounds down to a multiple of the increment. The zero test
            // avoids x % 0, which yields NaN for doubles.
            return increment == 0 ? amount : amount - amount % increment;
        }
        public double BonusPercentage
        {
            get
            {
                if (myTaxDataModelService != null && myRefundBonusPercentFieldAddress != null)
                {
                    string stringValue = myTaxDataModelService.GetFormFieldValue(myRefundBonusPercentFieldAddress.FormId, myRefundBonusPercentFieldAddress.FieldId, myRefundBonusPercentFieldAddress.ElementIndex);
                    return GetDoubleValue(stringValue);

                }

                return 0;
            }
        }

        public string HyperHelpId
        {
            get
            {
                if (myTaxDataModelService != null && myHyperHelpIdFieldAddress != null)
                {
                    // The text is returned as stored, without parsing; whatever the service
                    // returns, including null, passes straight through.
                    return myTaxDataModelService.GetFormFieldValue(myHyperHelpIdFieldAddress.FormId, myHyperHelpIdFieldAddress.FieldId, myHyperHelpIdFieldAddress.ElementIndex);
                }

                return string.Empty; 
            }
        }

        public double FederalRefund
        {
            get
            {
                if(myTaxDataModelService != null)
                {
                    // The federal refund comes from the named value stored under the Refund
                    // attribute rather than from a configured address, so it needs no setter.
                    double refund = GetDoubleValue(myTaxDataModelService.NamedValue(FieldAddressType.FederalField, kRefundFieldAttribute));

                    return refund;
                }

                return 0;
            }
        }
        #endregion

        #region Public Set Methods

        public void SetMaxBonusFieldAddress(string formId, string fieldId)
        {
            // Each setter replaces its address with element index 0. Calling it again overwrites
            // the earlier address.
            myMaxRefundBonusFieldAddress = new FormFieldAddress(formId, fieldId, 0);
        }

        public void SetBonusIncrementFieldAddress(string formId, string fieldId)
        {
            myRefunBonusIncrementFieldAddress = new FormFieldAddress(formId, fieldId, 0);
        }

        public void SetRefundBonusFieldAddress(string formId, string fieldId)
        {
            myRefundBonusFieldAddress = new FormFieldAddress(formId, fieldId, 0);
        }

        public void SetBonusPercentFieldAddress(string formId, string fieldId)
        {
            myRefundBonusPercentFieldAddress = new FormFieldAddress(formId, fieldId, 0);
        }

        public void SetHyperHelpIdFieldAddress(string formId, string fieldId)
        {
            myHyperHelpIdFieldAddress = new FormFieldAddress(formId, fieldId, 0);
        }
        #endregion

        #region Private Methods
        private double GetDoubleValue(string stringValue)
        {
            // Double.TryParse writes 0 to its out argument on failure, so null or unparseable text
            // yields 0 rather than the NaN set here. Parsing follows the current culture.
            double returnValue = Double.NaN;
            Double.TryParse(stringValue, out returnValue);

            return returnValue;
        }
        #endregion
    }
}
