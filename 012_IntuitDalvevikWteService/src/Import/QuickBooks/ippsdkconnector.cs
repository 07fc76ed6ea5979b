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
    /// Placeholder connector for the ipp type; its behaviour is the same as the qbo placeholder: no
    /// connection and null query results.
    /// </summary>
    public class IPPSDKConnector : IQBConnector
    {
        #region public members
        /// <summary>
        /// Returns ConnectorType
        /// </summary>
        public ConnectorType ConnectorType
        {
            get
            {
                return ConnectorType.ipp;
            }
        }

        /// <summary>
        /// Returns IsConnectionOpen
        /// </summary>
        public bool IsConnectionOpen
        {
            get
            {
                // Always false, whatever Connect returned.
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
                // Always null.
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
                // Empty string, never null.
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
            // Always DllNotRegistered, so a flow gated on CanConnect stops here.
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
            // Success is returned without any connection being made.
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
            // Null, not an empty list.
            return null;
        }

        public void LaunchQuickBooks()
        {
        }

        public List<Account> GetPAndLReportAccounts(DateTime startDate, DateTime endDate, AccountingMethod accountingMethod)
        {
            return null;
        }

        public List<Account> GetBalanceSheetReportAccounts(DateTime asOfDate, AccountingMethod accountingMethod)
        {
            // Null for any as-of date.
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
            // Always false; tax lines cannot be updated through this connector.
            return false;
        }
        #endregion
    }


}
