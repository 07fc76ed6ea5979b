using System;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{

    public class QBImportConstants
    {

        /// <summary>
        /// Event name under which import metrics are published, keyed by this fully qualified
        /// string rather than a type reference.
        /// </summary>
        public const string QBImportMetricEvent = "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.QBImportMetricEvent";

        // Tax form IDs
        public const string PartnershipTaxFormID = "1065";
        /// <summary>
        /// These IDs are also the keys of the per-form tax line table in QBImportUtil, so a new
        /// form ID needs a matching entry there or lookups for it will throw.
        /// </summary>
        public const string CCorpTaxFormID = "1120";
        public const string SCorpTaxFormID = "1120S";

        /// <summary>
        /// TaxLine.ID to be used when the account XML does not specifies to import the account
        /// </summary>
        public const int TaxLineIDDoNotImport = -2;

        /// <summary>
        /// TaxLine.ID to be used when the account XML does not specifies what tax line to import to, hence it means unassigned
        /// </summary>
        public const int TaxLineIDUnassigned = -1;

        /// <summary>
        /// TaxLine.ID that is the default 'Select tax line' tax line. TaxLine options further down the list are more specific; they are actual 
        /// TaxLine.ID so they don't use any constant here (e.g. 'Partners' Guaranteed Payments', 'Meals & Entertainment')
        /// </summary>
        public const int TaxLineSelectTaxline = 0;

        /// <summary>
        /// TaxLine.ID to be used to call for user guidance, typically when the user needs to match social security numbers when searching for repositories to import.
        /// So this TaxLine is transient and never gets saved.
        /// </summary>
        public const int TaxLineIDNeedMoreOptions = -3;

        /// <summary>
        /// Real TaxLine.ID for the not-tax-related line; unlike the negative sentinels above it is
        /// a positive ID from the tax line list.
        /// </summary>
        public const int TaxLineIDNotTaxRelated = 9920;

        /// <summary>
        /// UserPreference value prefix. Equivalent to 'Intuit.Dalvevik.Wte.Service.UserPreferences.UserPreferences.UserPreferenceSaveTaxLinesToQB'.  Cannot reference the latter 
        /// because it causes a circular DLL dependency.
        /// </summary>
        public const string UserPreferenceSaveTaxLinesToQB = "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.SaveTaxLines";

        public const string QBImportXPathsEntry = "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.XPaths";
        public const string QBImportXPathToProperty = "/XPathList/XPath[@Key='{0}']";

        /// <summary>
        /// Each key below pairs with an optional Description constant used as its display label;
        /// the keys match element names in the company XML.
        /// </summary>
        public const string CompanyName = "CompanyName";
        public const string CompanyNameDescription = "Company Name";

        public const string CompanyLegalName = "LegalName";
        public const string CompanyLegalNameDescription = "Doing Business As";

        public const string CompanyAddressLine1 = "Addr1";
        public const string CompanyAddressLine1Descrption = "Address";

        public const string CompanyAddressLine2 = "Addr2";
        public const string CompanyAddressLine2Descrption = "Address";

        public const string CompanyCity = "City";

        public const string CompanyState = "State";

        public const string CompanyZip = "Zip";

        public const string CompanyPhone = "Phone";

        public const string CompanyPhoneDescription = "Phone Number";

        public const string CompanyFax = "Fax";

        public const string CompanyEmail = "Email";

        public const string CompanyEIN = "EIN";
        public const string CompanyEINDescrption = "Employer Identification Number";

        public const string CompanyFirstMonthIncomeTaxYear = "FirstMonthInTaxYear";

        public const string CompanyTaxForm = "TaxForm";

        public const string CompanyTaxYearDescription = "Type of Tax Year";

        /// <summary>
        /// FiscalYearBeginningWith ends in a space so a month name can be appended directly, e.g.
        /// "Fiscal Year beginning with July".
        /// </summary>
        public const string CalendarYear = "Calendar Year"; 
        public const string FiscalYearBeginningWith = "Fiscal Year beginning with "; // The month name is appended to this
    }
}
