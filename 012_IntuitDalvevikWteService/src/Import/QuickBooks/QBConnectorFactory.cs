/*
 * Maps a ConnectorType value to a new import connector instance, so callers choose the import back
 * end by enum value instead of building connectors themselves.
 */
namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// QBConnectorFactory - Creates a QB connector
    /// </summary>
    public class QBConnectorFactory
    {
        /// <summary>
        /// Create a QBconnector
        /// </summary>
        /// <param name="connType">connector type</param>
        /// <returns>connector instance</returns>
        public static IQBConnector CreateConnector(ConnectorType connType)
        {
            // Stays null for any enum value that has no case below, so callers must handle a null
            // result.
            IQBConnector qbConnector = null;

            switch(connType)
            {
                case ConnectorType.QBSDK:
                    // Only the QBSDK connector is given a dependency. Each call creates a fresh
                    // synonym finder, so two connectors made here never share loaded synonym rows.
                    qbConnector = new QBSDKConnector(new TaxLineSynonymFinder());
                    break;
                case ConnectorType.QBONLINESDK:
                    qbConnector = new QBOnlineSDKConnector();
                    break;
                case ConnectorType.IPPSDK:
                    qbConnector = new IPPSDKConnector();
                    break;
                case ConnectorType.QBTEST:
                    qbConnector = new QBTestConnector();
                    break;
                
                default:
                    break;
            }

            return qbConnector;
        }
    }
}
