/*
 * Maps form-set IDs to known TaxLine entries, picks out which connector accounts still need a tax
 * line assigned, and numbers the accounts queued for splitting. A static table, built once, maps
 * each form ID to a dictionary of named TaxLines. GetTaxLine and its one-line wrappers read that
 * table, and IsOtherAccount and GetSplitType compare an account's TaxLine.ID against those
 * lookups. The account methods resolve IImportService through Ioc on every call, take its
 * QBConnector, and read the primary tax form from EasyStepActions, so both must be ready when they
 * run. GetAccountsWithPendingTLA feeds the two methods that divide pending accounts by whether the
 * synonym finder offers candidates. SetSplitOrder writes SplitOrder on the connector's accounts
 * and the split counters on its QBQueryParams.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Import;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// Every member is static and the class keeps no instance state; the shared lookup table below
    /// is its only data.
    /// </summary>
    public class QBImportUtil
    {
        /// <summary>
        /// Outer key is a form ID string such as "1120S"; inner key is one of the fixed names the
        /// getters pass, such as "NetIncome". It is assigned only in the static constructor and
        /// only read afterwards.
        /// </summary>
        private static IDictionary<string, IDictionary<string, TaxLine>> myFormsetTaxLineMapping;

        /// <summary>
        /// Runs once, before the first use of any static member, so every lookup sees the finished
        /// table. The three filled dictionaries each hold the same 15 keys, so a key missing from
        /// one form is missing from all of them. Within the "1065" and "1120" dictionaries,
        /// InsuranceMedical and InsuranceDisability are separate TaxLine objects with the same ID
        /// (1667 and 1109). Matching by ID alone therefore cannot tell those two keys apart. The
        /// "1040" dictionary is left empty, so every key looked up under "1040" yields null.
        /// </summary>
        static QBImportUtil()
        {
            // Create a TaxLine dictionary for P TaxLines.  
            IDictionary<string, TaxLine> pTaxLines = new Dictionary<string, TaxLine>
                                                         {
                                                             {
                                                                 "OtherIncome",
                                                                 new TaxLine() {ID = 1629, Name = "Other Income"}
                                                             },
                                                             {
                                                                 "OtherExpense",
                                                                 new TaxLine() {ID = 1740, Name = "Other Expense"}
                                                             },
                                                             {
                                                                 "OtherCOGS",
                                                                 new TaxLine() {ID = 1658, Name = "Other COGS"}
                                                             },
                                                             {
                                                                 "MealsGeneral",
                                                                 new TaxLine() {ID = 1736, Name = "Meals & Entertainment"}
                                                             },
                                                             {
                                                                 "MealsCompanyParty",
                                                                 new TaxLine() {ID = 3123, Name = "Meals & Ent - Company Party"}
                                                             },
                                                             {
                                                                 "InsuranceOther",
                                                                 new TaxLine() {ID = 3109, Name = "Insurance"}
                                                             },
                                                             {
                                                                 "InsuranceMedical",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1667,
                                                                         Name = "Guaranteed Payments - Medical Insurance"
                                                                     }
                                                             },
                                                             {
                                                                 "InsuranceLife",
                                                                 new TaxLine()
                                                                     {ID = 1904, Name = "Expenses on Books Not on Return"}
                                                             },
                                                             {
                                                                 "InsuranceDisability",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1667,
                                                                         Name = "Guaranteed Payments - Medical Insurance"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesOther",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1680,
                                                                         Name = "Taxes - Other"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesStateIncome",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1674,
                                                                         Name = "Taxes - State Income/Franchise"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesPayroll",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1678,
                                                                         Name = "Taxes - Payroll"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesProperty",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1676,
                                                                         Name = "Taxes - Property"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesLicense",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1681,
                                                                         Name = "Licenses & Permits"
                                                                     }
                                                             },
                                                             {
                                                                 "NetIncome",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1900,
                                                                         Name = "Net Income"
                                                                     }
                                                             }
                                                         };

            // Create a TaxLine dictionary for S TaxLines.  
            IDictionary<string, TaxLine> sTaxLines = new Dictionary<string, TaxLine>
                                                         {
                                                             {
                                                                 "OtherIncome",
                                                                 new TaxLine() {ID = 1269, Name = "Other Income"}
                                                             },
                                                             {
                                                                 "OtherExpense",
                                                                 new TaxLine() {ID = 1373, Name = "Other Expense"}
                                                             },
                                                             {
                                                                 "OtherCOGS",
                                                                 new TaxLine() {ID = 1295, Name = "Other COGS"}
                                                             },
                                                             {
                                                                 "MealsGeneral",
                                                                 new TaxLine() {ID = 1369, Name = "Meals & Entertainment"}
                                                             },
                                                             {
                                                                 "MealsCompanyParty",
                                                                 new TaxLine() {ID = 3025, Name = "Meals & Ent - Company Party"}
                                                             },
                                                             {
                                                                 "InsuranceOther",
                                                                 new TaxLine() {ID = 3009, Name = "Insurance"}
                                                             },
                                                             {
                                                                 "InsuranceMedical",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 3022,
                                                                         Name = "Insurance - Shareholder Medical"
                                                                     }
                                                             },
                                                             {
                                                                 "InsuranceLife",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 3023,
                                                                         Name = "Insurance - Shareholder Life"
                                                                     }
                                                             },
                                                             {
                                                                 "InsuranceDisability",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 3024,
                                                                         Name = "Insurance - Shareholder Disability"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesOther",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1317,
                                                                         Name = "Taxes - Other"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesStateIncome",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1311,
                                                                         Name = "Taxes - State Income/Franchise"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesPayroll",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1315,
                                                                         Name = "Taxes - Payroll"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesProperty",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1313,
                                                                         Name = "Taxes - Property"
                                                                     }
                                                             },
                                                             {
                                                                 "TaxesLicense",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1316,
                                                                         Name = "Licenses & Permits"
                                                                     }
                                                             },
                                                             {
                                                                 "NetIncome",
                                                                 new TaxLine()
                                                                     {
                                                                         ID = 1595,
                                                                         Name = "Net Income"
                                                                     }
                                                             }
                                                         };

            // Create a TaxLine dictionary for C TaxLines.  In this case the meaning of the above Inusrance keys are changed/irrelevant.
            IDictionary<string, TaxLine> cTaxLines = new Dictionary<string, TaxLine>{{"OtherIncome", new TaxLine(){ID = 1017, Name = "Other Income"}}, {"OtherExpense", new TaxLine(){ID = 1157, Name = "Other Expense"}}, {"OtherCOGS", new TaxLine(){ID = 1075, Name = "Other COGS"}}, {"MealsGeneral", new TaxLine(){ID = 1153, Name = "Meals & Entertainment"}}, {"MealsCompanyParty", new TaxLine(){ID = 3225, Name = "Meals & Ent - Company Party"}}, {"InsuranceOther", new TaxLine(){ID = 3209, Name = "Insurance"}}, {"InsuranceMedical", new TaxLine(){ID = 1109, Name = "Employee Benefits"}}, {"InsuranceLife", new TaxLine(){ID = 1235, Name = "Expenses on Books Not on Return"}}, {"InsuranceDisability", new TaxLine(){ID = 1109, Name = "Employee Benefits"}}, {"TaxesOther", new TaxLine(){ID = 1097, Name = "Taxes - Other"}}, {"TaxesStateIncome", new TaxLine(){ID = 1091, Name = "Taxes - State Income/Franchise"}}, {"TaxesPayroll", new TaxLine(){ID = 1095, Name = "Taxes - Payroll"}}, {"TaxesProperty", new TaxLine(){ID = 1093, Name = "Taxes - Property"}}, {"TaxesLicense", new TaxLine(){ID = 1098, Name = "Licenses & Permits"}}, {"NetIncome", new TaxLine(){ID = 1233, Name = "Net Income"}}};

            // Create a TaxLine dictionary for 1040 TaxLines.  In this case, we do not have a known list of corresponding 1040 TaxLine IDs.
            IDictionary<string, TaxLine> d1040TaxLines = new Dictionary<string, TaxLine>();

            // Only these four form IDs exist as outer keys; any other primary tax form makes
            // GetTaxLine throw KeyNotFoundException. Supporting a new form means adding its
            // dictionary here with the same key names the getters use.
            myFormsetTaxLineMapping = new Dictionary<string, IDictionary<string, TaxLine>>()
                                          {
                                              {QBImportConstants.PartnershipTaxFormID, pTaxLines},
                                              {QBImportConstants.SCorpTaxFormID, sTaxLines},
                                              {QBImportConstants.CCorpTaxFormID, cTaxLines},
                                              {"1040", d1040TaxLines}
                                          };
        }

        /// <summary>
        /// Returns the accounts whose tax line assignment is still open: flagged as already done,
        /// with no TaxLine, Unassigned, or on one of the form's three "Other" lines.
        /// </summary>
        public static IList<Account> GetAccountsWithPendingTLA()
        {
            // Starts as an empty list, so a missing connector yields an empty result rather than
            // null, unlike the two methods below.
            IList<Account> accountTLAList = new List<Account>();
            // Resolved fresh on each call, so the result always reflects the connector's current
            // Accounts list.
            IQBConnector connector = Ioc.TryResolve<IImportService>().QBConnector;
            if (connector != null)
            {
                IList<Account> accountList = connector.Accounts;
                // Drives IsOtherAccount; the value must be one of the four form IDs in the table
                // or the lookup throws.
                string currentFormsetID = EasyStepActions.GetPrimaryTaxForm();
                // Copies the connector's list, and ToList below builds another new list. Filtering
                // therefore never removes anything from connector.Accounts itself.
                accountTLAList = new List<Account>(accountList);
                // The || order matters: the null test on TaxLine comes before TaxLine.ID is read,
                // and IsOtherAccount is only reached for accounts with a TaxLine. For example,
                // under "1065" an account on ID 1629 is kept as an "Other Income" account. Under
                // "1120S" the same ID is not one of 1269, 1373 or 1295 and is dropped, unless an
                // earlier test matches it.
                accountTLAList = accountTLAList.Where(account => account.TLAWasDoneInTurboTax || account.TaxLine == null || account.TaxLine.ID == QBImportConstants.TaxLineIDUnassigned || IsOtherAccount(account, currentFormsetID)).ToList();
            }

            // Holds only references to the connector's Account objects, so changes made through
            // this list show up on the connector's accounts.
            return accountTLAList;
        }

        /// <summary>
        /// Pending accounts for which the synonym finder proposes at least one candidate tax line,
        /// i.e. a suggestion the user only has to confirm.
        /// </summary>
        public static IList<Account> GetUnassignedAccountsThatNeedUserReview()
        {
            // Stays null when no connector is resolved, so callers must check for null as well as
            // for an empty list.
            IList<Account> unassignedAccounts = null;
            IQBConnector connector = Ioc.TryResolve<IImportService>().QBConnector;
            if (connector != null)
            {
                // Recomputes the pending list, which resolves the connector and reads the primary
                // form a second time.
                IList<Account> accountTLAs = GetAccountsWithPendingTLA();
                string currentFormsetID = EasyStepActions.GetPrimaryTaxForm();
                // Count > 0 here and Count == 0 in GetUnassignedAccountsThatNeedUserInput divide
                // the same pending accounts into two disjoint groups. Each pending account lands
                // in exactly one of them for a given finder state.
                unassignedAccounts = accountTLAs.Where(account => connector.TaxLineSynonymFinder.GetSynonymTaxLines(account, currentFormsetID).Count > 0).ToList();
            }

            return unassignedAccounts;
        }

        /// <summary>
        /// Pending accounts for which the synonym finder has no candidate, so the user must choose
        /// the tax line.
        /// </summary>
        public static IList<Account> GetUnassignedAccountsThatNeedUserInput()
        {
            // Null, not an empty list, when the connector or its TaxLineSynonymFinder is missing.
            IList<Account> unassignedAccounts = null;
            IQBConnector connector = Ioc.TryResolve<IImportService>().QBConnector;
            // The finder is checked before use because the lambda below calls it for every pending
            // account.
            if(connector != null && connector.TaxLineSynonymFinder != null)
            {
                IList<Account> accountTLAs = GetAccountsWithPendingTLA();
                string currentFormsetID = EasyStepActions.GetPrimaryTaxForm();
                // Empty candidate list means nothing to suggest; see the matching > 0 filter in
                // the review method.
                unassignedAccounts = accountTLAs.Where(account => connector.TaxLineSynonymFinder.GetSynonymTaxLines(account, currentFormsetID).Count == 0).ToList();
            }

            return unassignedAccounts;
        }

        /// <summary>
        /// Lookup servcie for getting TaxLine object given some TaxLine key string and the relevant Form ID (e.g. "1120S").
        /// </summary>
        /// <param name="taxLineKey">Cannot be null or empty.</param>
        /// <param name="formsetID">Cannot be null or empty.</param>
        /// <returns>Retrieved TaxLine. Null if not found.</returns>
        public static TaxLine GetTaxLine(string taxLineKey, string formsetID)
        {
            // The outer indexer throws KeyNotFoundException for a form ID not in the table and
            // ArgumentNullException for null. Only the inner key is tested first, so an unknown
            // key returns null instead of throwing. For example, ("NetIncome", "1120") gives ID
            // 1233, while ("NetIncome", "1040") gives null.
            if (!myFormsetTaxLineMapping[formsetID].ContainsKey(taxLineKey))
            { return null; }
            // Returns the stored TaxLine instance itself, so a caller that changes its ID or Name
            // changes what every later lookup for that key returns.
            return myFormsetTaxLineMapping[formsetID][taxLineKey];
        }

        /// <summary>
        /// True when the account's TaxLine.ID equals the form's Other Income, Other Expense or
        /// Other COGS ID.
        /// </summary>
        public static bool IsOtherAccount(Account account, string formsetID)
        {
            // Stays false unless every lookup succeeds and one ID matches.
            bool isOtherAccount = false;
            // An unknown formsetID throws here, before the account is examined.
            TaxLine otherIncomeTaxLine = GetTaxLine("OtherIncome", formsetID);
            TaxLine otherExpensesTaxLine = GetTaxLine("OtherExpense", formsetID);
            TaxLine otherCOGSTaxLine = GetTaxLine("OtherCOGS", formsetID);
            // Any null lookup, as happens for every key under "1040", makes the result false for
            // that form.
            if ((account.TaxLine != null) && (otherIncomeTaxLine != null) && (otherExpensesTaxLine != null) && (otherCOGSTaxLine != null))
            {
                // For example, under "1120" an account on ID 1157 matches Other Expense and
                // returns true; an account on 1153 (Meals) returns false.
                if (account.TaxLine.ID == otherIncomeTaxLine.ID || account.TaxLine.ID == otherExpensesTaxLine.ID ||
                    account.TaxLine.ID == otherCOGSTaxLine.ID)
                {
                    isOtherAccount = true;
                }
            }
            return isOtherAccount;
        }

        #region TaxLine retrieval methods.
        // Insurace specific helpers.
        public static TaxLine GetInsuranceOtherTaxLine(string formsetID)
        {
            // These wrappers follow GetTaxLine's rules: null for "1040", and an exception for a
            // form ID outside the table. InsuranceOther is also the line GetSplitType matches to
            // choose the Insurance split.
            return GetTaxLine("InsuranceOther", formsetID);
        }

        public static TaxLine GetInsuranceMedicalTaxLine(string formsetID)
        {
            // Under "1065" and "1120" this returns the same ID as GetInsuranceDisabilityTaxLine
            // (1667 and 1109); under "1120S" the two differ, 3022 and 3024.
            return GetTaxLine("InsuranceMedical", formsetID);
        }

        public static TaxLine GetInsuranceLifeTaxLine(string formsetID)
        {
            return GetTaxLine("InsuranceLife", formsetID);
        }

        public static TaxLine GetInsuranceDisabilityTaxLine(string formsetID)
        {
            return GetTaxLine("InsuranceDisability", formsetID);
        }

        // Meals.
        public static TaxLine GetMealsGeneralTaxLine(string formsetID)
        {
            // MealsGeneral is the line GetSplitType matches for the Meals split; MealsCompanyParty
            // below is a separate line per form.
            return GetTaxLine("MealsGeneral", formsetID);
        }

        public static TaxLine GetMealsCompanyPartyTaxLine(string formsetID)
        {
            return GetTaxLine("MealsCompanyParty", formsetID);
        }

        // Taxes.
        public static TaxLine GetTaxesOtherTaxLine(string formsetID)
        {
            // TaxesOther is the line GetSplitType matches for the Taxes split.
            return GetTaxLine("TaxesOther", formsetID);
        }

        public static TaxLine GetTaxesStateIncomeTaxLine(string formsetID)
        {
            return GetTaxLine("TaxesStateIncome", formsetID);
        }

        public static TaxLine GetTaxesPayrollTaxLine(string formsetID)
        {
            return GetTaxLine("TaxesPayroll", formsetID);
        }

        public static TaxLine GetTaxesPropertyTaxLine(string formsetID)
        {
            return GetTaxLine("TaxesProperty", formsetID);
        }

        public static TaxLine GetTaxesLicenseTaxLine(string formsetID)
        {
            return GetTaxLine("TaxesLicense", formsetID);
        }

        public static TaxLine GetNetIncomeTaxLine(string formsetID)
        {
            // For example, "1065" gives 1900, "1120S" gives 1595, "1120" gives 1233, and "1040"
            // gives null.
            return GetTaxLine("NetIncome", formsetID);
        }
        #endregion

        #region Account Splitting Helpers

        /// <summary>
        /// Identifies when special splitting is needed for this account. E.g. the price of the 
        /// owner insurance might be split into multiple accounts.
        /// </summary>
        /// <param name="account">The account</param>
        /// <returns>AccountSplitType</returns>
        public static AccountSplitType GetSplitType(Account account)
        {
            // Default result; it is returned unchanged when there is no connector, no TaxLine, or
            // no matching ID.
            AccountSplitType splitType = AccountSplitType.None;
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
            // The connector is only checked for presence and not otherwise used; without one, the
            // account is not examined at all.
            if (qbConnector != null)
            {
                // The lookups below throw if the primary form is not one of the four table keys.
                string formsetID = EasyStepActions.GetPrimaryTaxForm();
                if (account.TaxLine != null)
                {
                    int taxLineID = account.TaxLine.ID;

                    TaxLine insuranceTaxLine = QBImportUtil.GetInsuranceOtherTaxLine(formsetID);
                    TaxLine mealsTaxLine = QBImportUtil.GetMealsGeneralTaxLine(formsetID);
                    TaxLine taxesTaxLine = QBImportUtil.GetTaxesOtherTaxLine(formsetID);

                    // All three lookups are null under "1040", so accounts on that form never get
                    // a split type.
                    if ((insuranceTaxLine == null) || (mealsTaxLine == null) || (taxesTaxLine == null))
                    {
                        splitType = AccountSplitType.None;
                    }
                    else
                    {
                        // Within each form the three IDs are distinct, so at most one branch can
                        // match. For example, under "1120S" ID 3009 gives Insurance, 1369 gives
                        // Meals and 1317 gives Taxes. Any other ID, including the specific
                        // insurance, meal or tax lines, stays None.
                        if (taxLineID == insuranceTaxLine.ID)
                        {
                            splitType = AccountSplitType.Insurance;    
                        }
                        else if (taxLineID == mealsTaxLine.ID)
                        {
                            splitType = AccountSplitType.Meals;
                        }
                        else if (taxLineID == taxesTaxLine.ID)
                        {
                            splitType = AccountSplitType.Taxes;
                        }
                    }
                }
            }
            return splitType;
        }

        /// <summary>
        /// Sets the values PendingSplitType and SplitOrder in all the accounts in the accountList
        /// </summary>
        public static void SetSplitOrder()
        {
            // Numbers the accounts by the PendingSplitType each already carries; this method does
            // not call GetSplitType, so those values must be set before it runs.
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
            if (qbConnector != null)
            {
                IList<Account> accountList = qbConnector.Accounts;
                int nextSplitOrder = 0;
                foreach (Account account in accountList)
                {
                    // Clears every account first, so accounts no longer pending keep 0 and an
                    // order from an earlier run cannot linger.
                    account.SplitOrder = 0;
                }
                // Numbering runs in group order Insurance, then Meals, then Taxes, and keeps list
                // order within a group. For example, [A Meals, B Insurance, C None, D Taxes, E
                // Insurance] gives B=1, E=2, A=3, D=4 and C=0.
                IEnumerable<Account> insuranceSplitList = accountList.Where(account => account.PendingSplitType == AccountSplitType.Insurance);
                foreach (Account account in insuranceSplitList)
                {
                    // The pre-increment makes numbering start at 1, which keeps 0 free to mean
                    // "not being split".
                    account.SplitOrder = ++nextSplitOrder;
                }
                IEnumerable<Account> mealsSplitList = accountList.Where(account => account.PendingSplitType == AccountSplitType.Meals);
                foreach (Account account in mealsSplitList)
                {
                    account.SplitOrder = ++nextSplitOrder;
                }
                IEnumerable<Account> taxesSplitList = accountList.Where(account => account.PendingSplitType == AccountSplitType.Taxes);
                foreach (Account account in taxesSplitList)
                {
                    account.SplitOrder = ++nextSplitOrder;
                }
                // With the example above, NextSplitOrder becomes 1 and MaxSplitOrder 4. With no
                // pending splits, both are 0, which marks that there is nothing to step through.
                qbConnector.QBQueryParams.NextSplitOrder = nextSplitOrder > 0 ? 1 : 0;
                qbConnector.QBQueryParams.MaxSplitOrder = nextSplitOrder;
            }
        }
        #endregion

        #region Error Reporting


        /// <summary>
        /// Static method for reporting import errors
        /// </summary>
        /// <param name="errorMsg">The error message to show.</param>
        public static void ReportError(string errorMsg)
        {
            // we instantiate an AlertEvent and its message is the one passed through this method,
            AlertEventArgs alertMessage = new AlertEventArgs(errorMsg, MessageBoxButtons.OK,
                                                             MessageBoxIcon.Warning);
            // We publish the action
            Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, alertMessage);
        }
        #endregion
    }
}
