/*
 * Captures an order's billing address from one of two sources and reports each lookup outcome as
 * an OrderLookup metric. FetchOrderDetails reads address, city, state and postal code from div
 * children of an XML document's root element, matched by id attribute. FetchOrderDetailsECommerce
 * copies the same four values from a commerce address object. Both fill the four public
 * properties, return true on success and false otherwise, and route outcomes through
 * SendOrderLookupMetrics, which publishes on the event mediator.
 */
using Intuit.Dalvevik.Map;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    class OrderDetails
    {
        private const string VAL_FAILURE = "Failed";
        private const string VAL_SUCCESS = "Succeeded";
        private const string KEY_REASON = "Reason";
        private const string EVENT_ORDERLOOKUP = "OrderLookup";
        private string m_orderID = null;

        /// <summary>
        /// These stay null until a fetch succeeds; a fetch that fails partway may leave some of
        /// them set, since they are assigned one at a time.
        /// </summary>
        public String BillingAddress { get; private set; }
        public String BillingCity { get; private set; }
        public String BillingState { get; private set; }
        public String BillingPostalCode { get; private set; }

        public OrderDetails(string orderID)
        {
            m_orderID = orderID;
        }

        public bool FetchOrderDetails(XmlDocument xdoc)
        {
            bool result = false;

            try
            {
                // A null document logs and sends a failure metric; a document with no root element
                // just returns false and sends no metric.
                if (xdoc != null)
                {
                    var addressNode = xdoc.DocumentElement;
                    if (addressNode != null)
                    {
                        // A missing div makes SelectSingleNode return null, so InnerText throws
                        // and the catch below records the exception message as the failure reason.
                        BillingAddress = addressNode.SelectSingleNode("./div[@id=\"address1\"]").InnerText.Trim();
                        BillingCity = addressNode.SelectSingleNode("./div[@id=\"city\"]").InnerText.Trim();
                        BillingState = addressNode.SelectSingleNode("./div[@id=\"state\"]").InnerText.Trim();
                        BillingPostalCode = addressNode.SelectSingleNode("./div[@id=\"postalcode\"]").InnerText.Trim();
                        result = true;
                    }
                }
                else
                {
                    Logger.Instance().Error("ParseResponse : address node not found in purchase flow response.");
                    // Failure metrics use the key ParseResponse, while success uses
                    // FetchOrderDetails.
                    SendOrderLookupMetrics(new Dictionary<string, string> { { "ParseResponse".ToString(), VAL_FAILURE }, { KEY_REASON, "Address node not found in purchase flow response" } });

                }
                if (result)
                {
                    SendOrderLookupMetrics(new Dictionary<string, string> { { "FetchOrderDetails".ToString(), VAL_SUCCESS } });
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Exception in ParseResponse", ex);
                SendOrderLookupMetrics(new Dictionary<string, string> { { "ParseResponse".ToString(), VAL_FAILURE }, { KEY_REASON, ex.Message } });

            }
            return result;
        }

        public bool FetchOrderDetailsECommerce(CommerceContext.Address billingAddress)
        {
            try
            {
                if (billingAddress != null)
                {
                    // Values are copied as given, without the trimming the XML path applies.
                    BillingAddress = billingAddress.AddressLine1;
                    BillingCity = billingAddress.City;
                    BillingState = billingAddress.StateOrProvince;
                    BillingPostalCode = billingAddress.PostalCode;
                    // The PurchaseType entry lets these metrics be told apart from the XML path's.
                    SendOrderLookupMetrics(new Dictionary<string, string> { { "PurchaseType", "ECommerce" }, { "FetchOrderDetails".ToString(), VAL_SUCCESS } });
                    return true;
                }
                else
                {
                    Logger.Instance().Error("ParseResponse : address node not found in purchase flow response.");
                    SendOrderLookupMetrics(new Dictionary<string, string> { { "PurchaseType", "ECommerce" }, { "ParseResponse".ToString(), VAL_FAILURE }, { KEY_REASON, "Address node not found in purchase flow response" } });
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Exception in ParseResponse", ex);
                SendOrderLookupMetrics(new Dictionary<string, string> { { "PurchaseType", "ECommerce" }, { "ParseResponse".ToString(), VAL_FAILURE }, { KEY_REASON, ex.Message } });
            }

            return false;
        }

        /// <summary>
        /// Publishes the properties under the OrderLookup event name to the metrics event channel;
        /// any publish error is logged and swallowed, so reporting never changes a fetch result.
        /// </summary>
        private void SendOrderLookupMetrics(Dictionary<string, string> properties)
        {
            try
            {
                EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(EVENT_ORDERLOOKUP, properties));
            }
            catch (Exception ex)
            {
                Logger.Instance().Error($"{GetType().Name}::SendOrderLookupMetrics - Error in sending metrics", ex);
            }
        }
    }
}
