/*
 * Fetches one application's Metrix client configuration from a QuickBase table and turns the
 * single matching record into a MetrixClientConfiguration. The client is built from the user
 * ticket, host name and app token in MetrixConfiguration.Current. The query matches the
 * configuration id field against the given id and requests only the listed field ids. One match
 * yields a filled object. No match, several matches, a QuickBaseException or a WebException yield
 * null, with both out times set to the local UTC clock. Any other exception is logged and rethrown
 * wrapped in MetrixException.
 */
namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.Net;
    using Intuit.Jalrato.Map.Features.Metrix.Models;
    using Intuit.Jalrato.Map.Features.Metrix.Tracing;
    using Intuit.Jalrato.Map.Core.Transport.QuickBase;
    using Intuit.Jalrato.Map.Features.QuickBaseApi;

    internal class QuickBaseAppConfigRetriever : ApplicationConfigurationRetriever
    {
        #region Public Methods

        internal override MetrixClientConfiguration RetrieveMetrixClientConfiguration(int applicationConfigurationId, out DateTime serverUtcDateTime, out DateTime clientUtcDateTime)
        {
            try {
                MetrixTraceSource.Instance.Enter();

                QuickBaseClient qbClient = new QuickBaseClient(MetrixConfiguration.Current.QuickBaseUserTicket, new Uri(MetrixConfiguration.Current.QuickBaseConfigurationServiceHostName));
                qbClient.AppToken = MetrixConfiguration.Current.MetrixControlCenterAppToken;
                // WhereFieldXIsValueY serves as the format string: {0} receives the id field's
                // number and {1} the requested id, both formatted with invariant culture so the
                // query text does not change with locale.
                string query = String.Format(CultureInfo.InvariantCulture, MetrixConfiguration.Current.WhereFieldXIsValueY, MetrixConfiguration.Current.ApplicationConfigurationIdFieldId, applicationConfigurationId);
                DataTable listRecordFields;
                SortedList[] listRecords;
                SortedList listMetaData;
                // Record values are read back below by field name, and a SortedList returns null
                // for a missing key, so each name read there depends on its field id being
                // requested here.
                int[] queryFieldIds = new[] {
                                                MetrixConfiguration.Current.ThrottlingPercentageFieldId, 
                                                MetrixConfiguration.Current.DateModifiedFieldId, 
                                                MetrixConfiguration.Current.MetrixEndpointNameFieldId, 
                                                MetrixConfiguration.Current.MetrixEndpointProtocolFieldId, 
                                                MetrixConfiguration.Current.MetrixEndpointQuickBaseAppIdFieldId, 
                                                MetrixConfiguration.Current.MetrixEndpointQuickBaseAppTokenFieldId, 
                                                MetrixConfiguration.Current.MetrixEndpointQuickBaseUserTicketFieldId, 
                                                MetrixConfiguration.Current.MetrixEndpointSoapWebServiceUrlFieldId, 
                                                MetrixConfiguration.Current.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldId,
                                                MetrixConfiguration.Current.MaxBatchSizeFieldId
                                            };

                // Times only the DoQuery round trip, for the log line that follows.
                Stopwatch timer = new Stopwatch();
                timer.Start();
                qbClient.DoQuery(MetrixConfiguration.Current.ApplicationConfigurationsTableId, query, queryFieldIds, null, null, out listRecordFields, out listRecords, out listMetaData);
                timer.Stop();
                MetrixTraceSource.Instance.Info(String.Format(CultureInfo.InvariantCulture, "Received config check response from quickbase for appId={0} in {1}", applicationConfigurationId, MetrixWorker.FormatElapsedTime(timer)));

                // Exactly one record is accepted; a null array falls through to the no-record
                // branch.
                if (listRecords != null && listRecords.Length == 1) {
                    SortedList record = listRecords[0];
                    MetrixClientConfiguration retVal = new MetrixClientConfiguration();
                    retVal.ApplicationConfigurationId = applicationConfigurationId;
                    // Stores the percentage scaled by 1000 and rounded down: 12.3456 becomes
                    // 12345.6, which floors to 12345. A missing value converts to 0.
                    retVal.ThrottlingPercentageTimes1000 = (int)Math.Floor(Convert.ToDecimal(record[MetrixConfiguration.Current.ThrottlingPercentageFieldName], CultureInfo.InvariantCulture) * 1000);
                    // A missing date converts to DateTime.MinValue.
                    retVal.LastTimeRemoteValuesWereUpdated = Convert.ToDateTime(record[MetrixConfiguration.Current.DateModifiedFieldName], CultureInfo.InvariantCulture);
                    // The retrieval time comes from the QuickBase server's clock as reported by
                    // the client, not from the local clock.
                    retVal.LastTimeValuesRetrievedFromService = qbClient.ServerUtcDateTime;
                    // A successful fetch resets the count of consecutive failures.
                    retVal.NumberOfConsecutiveConfigCheckFailures = 0;
                    // The endpoint name has no null check, so a missing value throws
                    // NullReferenceException, and the general catch wraps it in MetrixException.
                    retVal.EndpointName = record[MetrixConfiguration.Current.MetrixEndpointNameFieldName].ToString();
                    // The optional endpoint fields stay null when absent instead of becoming empty
                    // strings.
                    retVal.EndpointProtocol = (record[MetrixConfiguration.Current.MetrixEndpointProtocolFieldName] == null) ? null : record[MetrixConfiguration.Current.MetrixEndpointProtocolFieldName].ToString();
                    retVal.QuickBaseEndpointAppId = (record[MetrixConfiguration.Current.MetrixEndpointQuickBaseAppIdFieldName] == null) ? null : record[MetrixConfiguration.Current.MetrixEndpointQuickBaseAppIdFieldName].ToString();
                    retVal.QuickBaseEndpointAppToken = (record[MetrixConfiguration.Current.MetrixEndpointQuickBaseAppTokenFieldName] == null) ? null : record[MetrixConfiguration.Current.MetrixEndpointQuickBaseAppTokenFieldName].ToString();
                    retVal.QuickBaseEndpointUserTicket = (record[MetrixConfiguration.Current.MetrixEndpointQuickBaseUserTicketFieldName] == null) ? null : record[MetrixConfiguration.Current.MetrixEndpointQuickBaseUserTicketFieldName].ToString();
                    retVal.SoapWebServiceEndpointUrl = (record[MetrixConfiguration.Current.MetrixEndpointSoapWebServiceUrlFieldName] == null) ? null : record[MetrixConfiguration.Current.MetrixEndpointSoapWebServiceUrlFieldName].ToString();
                    retVal.SoapWebServiceSoapProtocolVersion = (record[MetrixConfiguration.Current.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldName] == null) ? null : record[MetrixConfiguration.Current.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldName].ToString();
                    // A missing batch size converts to 0.
                    retVal.MaxBatchSize = Convert.ToInt64(record[MetrixConfiguration.Current.MaxBatchSizeFieldName], CultureInfo.InvariantCulture);
                    // On success the server time and the local time are returned as a pair; on
                    // each failure path that returns, both are set to the local clock instead.
                    serverUtcDateTime = qbClient.ServerUtcDateTime;
                    clientUtcDateTime = DateTime.UtcNow;

                    MetrixTraceSource.Instance.Info(String.Format(CultureInfo.InvariantCulture, "Successfully persisted config record for appId={0} to local persistent store.", applicationConfigurationId));
                    return retVal;
                }
                else if (listRecords != null && listRecords.Length > 1) {
                    MetrixTraceSource.Instance.Error(String.Format(CultureInfo.InvariantCulture, "There are multiple records in the Metrix Control Center quickbase that match the provided applicationConfigurationId={0}. There should be exactly one.", applicationConfigurationId));
                    clientUtcDateTime = DateTime.UtcNow;
                    serverUtcDateTime = DateTime.UtcNow;
                }
                else {
                    MetrixTraceSource.Instance.Error(String.Format(CultureInfo.InvariantCulture, "There is no record in the Metrix Control Center quickbase that matches the provided applicationConfigurationId={0}. There should be exactly one.", applicationConfigurationId));
                    clientUtcDateTime = DateTime.UtcNow;
                    serverUtcDateTime = DateTime.UtcNow;
                }
                return null;
            }
            catch (QuickBaseException ex) {
                MetrixTraceSource.Instance.Error("There was a problem checking for configurations.", ex);
                clientUtcDateTime = DateTime.UtcNow;
                serverUtcDateTime = DateTime.UtcNow;
                return null;
            }
            catch (WebException ex) {
                MetrixTraceSource.Instance.Error("There was a problem checking for configurations.", ex);
                clientUtcDateTime = DateTime.UtcNow;
                serverUtcDateTime = DateTime.UtcNow;
                return null;
            }
            catch (Exception ex) {
                MetrixTraceSource.Instance.Error("There was a problem checking for configurations.", ex);
                throw new MetrixException("There was a problem checking for configurations.", ex);
            }
            finally {
                MetrixTraceSource.Instance.Exit();
            }
        }

        #endregion
    }
}
