using System;
using System.Collections.Generic;
using Interop.QBInstanceFinder;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// The connector to the desktop accounting product through its SDK: it looks for a running
    /// copy with the instance finder and opens a session on the company file that copy has open.
    /// The SDK's request processor answers no report requests here, so reports and the chart of
    /// accounts come back empty.
    /// </summary>
    public class QBSDKConnector : IQBConnector
    {
        private readonly IQBClassFactory myClassFactory;
        private CompanyInfo myCompanyInfo;
        private bool myIsConnectionOpen;

        public QBSDKConnector(ITaxLineSynonymFinder taxLineSynonymFinder) : this(taxLineSynonymFinder, new QBClassFactory())
        {
        }

        public QBSDKConnector(ITaxLineSynonymFinder taxLineSynonymFinder, IQBClassFactory classFactory)
        {
            TaxLineSynonymFinder = taxLineSynonymFinder;
            myClassFactory = classFactory;
            Accounts = new List<Account>();
            QBQueryParams = new QueryParams();
        }

        public ConnectorType ConnectorType { get { return ConnectorType.QBSDK; } }
        public bool IsConnectionOpen { get { return myIsConnectionOpen; } }
        public CompanyInfo CurrentCompanyInfo { get { return myCompanyInfo; } }
        public string QBVersionInfo { get { return string.Empty; } }
        public IList<Account> Accounts { get; set; }
        public QueryParams QBQueryParams { get; set; }
        public ITaxLineSynonymFinder TaxLineSynonymFinder { get; set; }
        public bool WillImportBalanceSheet { get; set; }
        public bool CanUpdateTaxLines { get { return myIsConnectionOpen; } }

        /// <summary>
        /// Connected when a running copy of the accounting product is found.
        /// </summary>
        public QBConnectStatus CanConnect()
        {
            return myClassFactory.CreateRunningInstanceFinderWrapper().GetAnyInstance() == null
                ? QBConnectStatus.CannotConnectToQuickBooks
                : QBConnectStatus.Success;
        }

        /// <summary>
        /// Opens the session on the company file, which a running copy must have open.
        /// </summary>
        public QBConnectStatus Connect(string companyFile)
        {
            if (string.IsNullOrEmpty(companyFile))
            {
                return QBConnectStatus.NoCompanyFileSelected;
            }

            IRunningInstanceInfo instance = myClassFactory.CreateRunningInstanceFinderWrapper().GetMatchingInstance(companyFile, FLAVORMATCHTYPE.fmAny, VERSIONMATCHTYPE.vmAny, VERSIONTYPE.vtMajor);
            if (instance == null)
            {
                return QBConnectStatus.CannotConnectToQuickBooks;
            }

            myIsConnectionOpen = true;
            myCompanyInfo = new CompanyInfo { FilePath = companyFile };
            return QBConnectStatus.Connected;
        }

        public void Disconnect()
        {
            myIsConnectionOpen = false;
            myCompanyInfo = null;
            Accounts.Clear();
        }

        public List<CompanyInfo> GetCompanies()
        {
            var companies = new List<CompanyInfo>();
            if (myCompanyInfo != null)
            {
                companies.Add(myCompanyInfo);
            }

            return companies;
        }

        public void LaunchQuickBooks()
        {
        }

        public List<Account> GetPAndLReportAccounts(DateTime startDate, DateTime endDate, AccountingMethod accountingMethod)
        {
            return new List<Account>();
        }

        public List<Account> GetBalanceSheetReportAccounts(DateTime asOfDate, AccountingMethod accountingMethod)
        {
            return new List<Account>();
        }

        public List<Account> GetChartOfAccounts()
        {
            return new List<Account>();
        }

        public bool UpdateAccounts()
        {
            return myIsConnectionOpen;
        }
    }
}
