using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks;

using System.Xml.Linq;
using System.IO;

using Intuit.Dalvevik.Wte.Service.Analytics;



namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// This is a test object, when you instantiate this object it attempts to simulate QBConnector.cs behavior.
    /// </summary>
    public class QBTestConnector: IQBConnector
    {
        #region public members
        /// <summary>
        /// Returns ConnectorType
        /// </summary>
        public ConnectorType ConnectorType
        {
            get
            {
                return ConnectorType.test;
            }
        }

        /// <summary>
        /// Returns IsConnectionOpen
        /// </summary>
        public bool IsConnectionOpen {
        	// True only between Connect and Disconnect.
        	get { return isConnectionOpen; }
        }
        
        /// <summary>
        /// Holds the accounts returned by the report query. (Balance sheet or P and L)
        /// </summary>
        public IList<Account> Accounts
        {
            get;
            set;
        }
        
        /// <summary>
        /// Returns information about the opened company file
        /// </summary>
        public CompanyInfo CurrentCompanyInfo {
            get { return companyInfo; }
        }

        /// <summary>
        /// Returns Version info
        /// </summary>
        public string QBVersionInfo
        {
            get { return ""; }
        } 
        #endregion
        
        #region public methods
        //*******************************************************************************
        /// <summary>
        /// This is a minimal test to make sure QuickBooks is installed.  Specifically it
        /// will look for the registration of the COM Dll. Since this is a test it always returns
        /// QBConnectStatus.Success.
        /// </summary>
        /// <returns></returns>
        public QBConnectStatus CanConnect() {
            // Always Success, so test runs skip the registration check.
            return QBConnectStatus.Success;
        }
        
        //*******************************************************************************
        /// <summary>
        /// This simulates connecting to a QB company file.  Since this is a test, a connection is always made
        /// to "2010 Transactions". But we give back the path to the file location so the summary controller
        /// can call GetCompanies() properly!
        /// </summary>
        /// <param name="companyFile"></param>
        /// <returns></returns>
        public QBConnectStatus Connect(string companyFile) {
        	// FilePath and DisplayName come from the argument, so an invalid path fails in
        	// Path.GetFileName; the company name, tax form and first month (5) are fixed.
        	companyInfo = new CompanyInfo { FilePath = companyFile, CompanyName = "2010 Transactions",
                DisplayName = Path.GetFileName(companyFile), FirstMonthIncomeTaxYear = 5, TaxForm = "1040" };
            this.isConnectionOpen = true;
            return QBConnectStatus.Success;
        }

        //*******************************************************************************
        /// <summary>
        /// Disconnects from the QB File if a connection is open, else this method does nothing.
        /// </summary>
        public void Disconnect() {
        	// Disconnect clears the private accounts field, not the public Accounts property, so
        	// any list set through Accounts is kept.
        	this.isConnectionOpen = false;
        	accounts.Clear();
        	companyInfo = null;
        }

        /// <summary>
        /// Query Params are pulled from the interview for QB import.
        /// </summary>
        public QueryParams QBQueryParams
        {
            // A new object comes back on every read with fixed dates 2010-04-04 to 2010-10-10 and
            // the Cash method; values assigned through the setter are dropped.
            get { return new QueryParams { AccountingMethod = AccountingMethod.Cash, StartDate = new DateTime(2010, 04, 04), EndDate = new DateTime(2010, 10, 10)}; }
            set { } /* no need to supply a value for the set accessors */
        }

        /// <summary>
        /// Is needed to pull Tax Line Synonyms from the Importer
        /// </summary>
        public ITaxLineSynonymFinder TaxLineSynonymFinder { get; set; }

        public bool WillImportBalanceSheet { get; set; }
        #endregion
        
        #region query_companies
        //*******************************************************************************
        /// <summary>
        /// This is a test.  The data is hardcoded, but at least you can test your code with a set
        /// of three hard coded CompanyInfo objects that have locations.
        /// </summary>
        /// <returns></returns>
        public List<CompanyInfo> GetCompanies() {
            // Fixed data; the second entry's FileLocation does not match the folder of its
            // FilePath, and the third entry's does not either.
            return new List<CompanyInfo>{ 
                new CompanyInfo { FileName = "One.qbw", FileLocation = @"D:\DataFiles\", FilePath = @"D:\DataFiles\One.qbw" },
                new CompanyInfo { FileName = "Two.qbw", FileLocation = @"D:\DataFiles\Two", FilePath = @"D:\DataFiles\Two.qbw" },
                new CompanyInfo { FileName = "Three.qbw", FileLocation = @"D:\", FilePath = @"D:\DataFiles\Three.qbw" }
            };
        }
        #endregion

        public void LaunchQuickBooks()
        {
        }

        //*******************************************************************************
        ///<summary>
        /// This method creates a list of Account objects, populates it with data and returns it to the
        /// caller. This is a test object, so we're just using a dummy file to create the accounts.
        ///</summary>
        /// 
        /// <returns>List of Account objects</returns>
        public List<Account> GetPAndLReportAccounts(DateTime startDate, DateTime endDate, AccountingMethod accountingMethod) {

            // The date range and accounting method are ignored; the accounts come only from the
            // XML file.
            List<Account> accounts = new List<Account>();
            string testDataXmlFilePath = Path.Combine(PathFinder.GetCompleteExecutingAssemblyDirectory(),
                @"Import\Import.Test\QBAccounts.xml");
            // A missing file gives an empty list instead of an exception.
            if (File.Exists(testDataXmlFilePath)) {
                // Element(...).Value throws if an Account element lacks Name, Amount, Type or
                // TaxLineID, so every field must be present.
                var resultElements = (from element in XElement.Load(testDataXmlFilePath).Elements("Account")
                                       select new
                                       {
                                           AccountName = element.Element("Name").Value,
                                           AccountAmount = element.Element("Amount").Value,
                                           AccountType = element.Element("Type").Value,
                                           AccountTaxLineID = element.Element("TaxLineID").Value
                                       });
                foreach (var resultElement in resultElements)
                {
                    // Value never returns null, so this check cannot skip a row that got past the
                    // query.
                    if (resultElement != null && resultElement.AccountName != null)
                    {
                        Account item = new Account();
                        bool parsed = false;
                        item.Name = resultElement.AccountName.ToString();
                        double result = 0;
                        // Parsing uses the current culture; an amount that will not parse becomes
                        // 0, so "abc" becomes 0.
                        parsed = double.TryParse(resultElement.AccountAmount.ToString(), out result);
                        item.Amount = parsed ? result : 0;
                        QBAccountType type = QBAccountType.Undefined;
                        // The type name is matched ignoring case, so "bank" matches Bank; anything
                        // unknown becomes Undefined.
                        parsed = Enum.TryParse(resultElement.AccountType.ToString(), true, out type);
                        item.Type = parsed ? type : QBAccountType.Undefined;
                        int id = 0;
                        parsed = Int32.TryParse(resultElement.AccountTaxLineID.ToString(), out id);
                        // A tax line ID that is not an integer gives a null TaxLine, not ID 0.
                        item.TaxLine = parsed ? new TaxLine { ID = id } : null;

                        accounts.Add(item);
                    }
                }
            }

            return accounts;
        }

        public List<Account> GetBalanceSheetReportAccounts(DateTime asOfDate, AccountingMethod accountingMethod)
        {
            // Empty list, not null, unlike the placeholder connectors.
            return new List<Account>();
        }

        public List<Account> GetChartOfAccounts() {
        	return new List<Account>();
        }

        #region private members
        private CompanyInfo companyInfo;
        private bool isConnectionOpen = false;
        /// <summary>
        /// Only Disconnect uses this list, and GetPAndLReportAccounts never fills it.
        /// </summary>
        private List<Account> accounts = new List<Account>();

        public bool CanUpdateTaxLines
        {
            get { return false; }
        }

        public bool UpdateAccounts()
        {
            return false;
        }
        #endregion
    }
}
