using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

using System.IO;


using Intuit.Dalvevik.Wte.Service.Analytics;

using System.Net.Configuration;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// Placeholder connector: it never opens a connection and returns null for every query, so
    /// callers must handle null lists.
    /// </summary>
    public class QBOnlineSDKConnector : IQBConnector
    {
        #region public members
        /// <summary>
        /// Returns ConnectorType
        /// </summary>
        public ConnectorType ConnectorType
        {
            get
            {
                return ConnectorType.qbo;
            }
        }

        /// <summary>
        /// Returns IsConnectionOpen
        /// </summary>
        public bool IsConnectionOpen
        {
            get
            {
                // Always false, even right after Connect reports Success.
                return false;
            }
        }

        /// <summary>
        /// Needed from IQBConnector
        /// </summary>
        public CompanyInfo CurrentCompanyInfo
        {
            get
            {
                // Always null, so callers cannot read company data from this connector.
                return null;
            }
        }

        /// <summary>
        /// Returns Version info
        /// </summary>
        public string QBVersionInfo
        {
            get
            {
                // An empty string rather than null, so string use does not throw.
                return "";
            }
        } 

        /// <summary>
        /// Holds the accounts returned by the report query. (Balance sheet or P and L)
        /// </summary>
        public IList<Account> Accounts
        {
            get;
            set;
        }

        //*******************************************************************************
        /// <summary>
        /// Test to see if it can connect to QB.  Returns true if it can connect.
        /// </summary>
        /// <returns></returns>
        public QBConnectStatus CanConnect()
        {
            // Always reports DllNotRegistered, so a caller that checks CanConnect first never
            // moves on to Connect.
            return QBConnectStatus.DllNotRegistered;
        }

        //*******************************************************************************
        /// <summary>
        /// Opens a connection to a QB file.
        /// </summary>
        /// <param name="companyFile">The path of the file to connect to.</param>
        /// <returns>A QBConnectStatus value;</returns>
        public QBConnectStatus Connect(string companyFile)
        {
            // Reports Success without opening anything; IsConnectionOpen stays false.
            return QBConnectStatus.Success;
        }

        //*******************************************************************************
        /// <summary>
        /// Disconnects from the QB File if a connection is open, else this method does nothing.
        /// </summary>
        public void Disconnect()
        {
        }
        
        public QueryParams QBQueryParams { get; set; }

        public ITaxLineSynonymFinder TaxLineSynonymFinder { get; set; }

        public bool WillImportBalanceSheet { get; set; }
        #endregion

        #region IQBConnector Interface

        public List<CompanyInfo> GetCompanies()
        {
            // Returns null, not an empty list, so callers must null-check before enumerating.
            return null;
        }

        public void LaunchQuickBooks()
        {
        }

        public List<Account> GetPAndLReportAccounts(DateTime startDate, DateTime endDate, AccountingMethod accountingMethod)
        {
            // Null for any date range or accounting method.
            return null;
        }

        public List<Account> GetBalanceSheetReportAccounts(DateTime asOfDate, AccountingMethod accountingMethod)
        {
            return null;
        }

        public List<Account> GetChartOfAccounts()
        {
            return null;
        }
        
        public bool CanUpdateTaxLines
        {
            get { return false; }
        }

        public bool UpdateAccounts()
        {
            // Nothing is updated, which matches CanUpdateTaxLines being false.
            return false;
        }
        #endregion
    }
}
