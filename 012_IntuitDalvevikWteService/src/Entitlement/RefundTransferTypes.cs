/*
 * Declares the refund-transfer service contract together with the shapes it exchanges: an
 * audit-defense choice, a store address, and the request and response bodies of the cart, order
 * and cancel calls. The service exposes cart, account and order state, plus the HTTP status of the
 * cart and order calls. placeRefundTransferOrder returns the same response type that
 * setRefundTransferFormFields takes, so an order result can be handed straight on.
 */
using System.Collections.Generic;
using System.Net;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Pays the product's fees out of the refund: a cart, then an order, that can be cancelled.
    /// </summary>
    public interface IRefundTransferService
    {
        string cartID { get; }
        string accountID { get; }
        string orderNumber { get; }
        bool isCartCreated { get; }
        /// <summary>
        /// HttpStatusCode comes from System.Net; these two report the status of the create-cart and
        /// place-order calls apart from the bool and response those methods return.
        /// </summary>
        HttpStatusCode createCartStatusCode { get; }
        HttpStatusCode placeOrderStatusCode { get; }
        bool createRefundTransferCart();
        PlaceRefundTramsferOrderResponse placeRefundTransferOrder();
        void setRefundTransferFormFields(PlaceRefundTramsferOrderResponse response);
        void resetRefundTranferFormFields();
        /// <summary>
        /// The order number is passed in rather than read from the orderNumber property, so the
        /// caller chooses which order to cancel.
        /// </summary>
        void cancelRefundTransferOrder(string orderNumber, string cancelReason, string cancelDescription);
        bool isPayWithRefundTransfer();
        void resetLocalCache();
        string GetActiveTaxReturnID();
    }

    /// <summary>
    /// The audit-defense product taken with the filing, if any: on its own or in one of the refund-transfer bundles.
    /// </summary>
    public enum AuditDefenseSelection
    {
        /// <summary>
        /// None comes first and so has the value 0, which makes default(AuditDefenseSelection) and
        /// an unset field mean no audit defense.
        /// </summary>
        None,
        AuditDefense,
        RTOneYearBundle,
        RTLifeTimeBundle
    }

    /// <summary>
    /// A billing or contact address as the online store keeps it.
    /// </summary>
    public class ECommerceAddress
    {
        /// <summary>
        /// Unlike RefundTransferPaymentAddress, this shape splits the street into two lines and
        /// carries phone and email, which the place-order request holds as separate fields.
        /// </summary>
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string city { get; set; }
        public string stateOrProvince { get; set; }
        public string postalCode { get; set; }
        public string country { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }

    // The bodies of the refund-transfer orchestration calls; the property names are the JSON keys.

    public class RefundTransferDetails
    {
        public string auditDefense { get; set; }
        public List<string> filingStates { get; set; }
        public bool rtFeeApplicable { get; set; }
    }

    public class CreateRefundTransferCartRequest
    {
        public string channel { get; set; }
        public string fedFormsetId { get; set; }
        public string platform { get; set; }
        public string product { get; set; }
        public string sku { get; set; }
        public string taxYear { get; set; }
        public string machineID { get; set; }
        public RefundTransferDetails refundTransferDetails { get; set; }
    }

    public class CreateRefundTransferCartResponse
    {
        /// <summary>
        /// This key is capitalised, unlike the other keys, so the JSON key it maps is CartId while
        /// accountId stays lower-case.
        /// </summary>
        public string CartId { get; set; }
        public string accountId { get; set; }
    }

    public class RefundTransferPaymentAddress
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string country { get; set; }
        public string zip { get; set; }
    }

    public class PlaceRefundTramsferOrderRequest
    {
        public string alternateEntitlementCredential { get; set; }
        public string channel { get; set; }
        public string accountId { get; set; }
        public RefundTransferPaymentAddress billingAddress { get; set; }
        public RefundTransferPaymentAddress shippingAddress { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }

    public class PlaceRefundTramsferOrderResponse
    {
        public string orderNumber { get; set; }
        public string accountId { get; set; }
        /// <summary>
        /// All amounts are text, so any sum or comparison needs them parsed first.
        /// </summary>
        public string totalSalesTax { get; set; }
        public string fedFeeAndSalesTax { get; set; }
        public string rtFeeAndSalesTax { get; set; }
        public string fedAndStateFees { get; set; }
    }

    public class CancelRefundTransferOrderRequest
    {
        public string applicationType { get; set; }
        public string customerCommerceIdentifier { get; set; }
        /// <summary>
        /// This is a string, not a bool, so the flag travels as JSON text.
        /// </summary>
        public string isGuestShopper { get; set; }
        public string reason { get; set; }
        public string description { get; set; }
    }
}
