namespace Intuit.Dalvevik.Wte.Service.Constants
{
    /// <summary>
    /// Fixed endpoint, headers and resource for return logic calls.
    /// </summary>
    public class TKEConstants
    {
        /// <summary>
        ///  To set the environment for the product, change this value to desired environment
        /// </summary>
        public const string taxReturnLogicEndPoint = "return-logic.tax.vendor.example";

        /// <summary>
        /// Headers as a JSON object. XML is both sent and accepted.
        /// </summary>
        public const string taxReturnLogicHeader = @"{""Accept"":""application/xml"",""Content-Type"":""application/xml""}";
        /// <summary>
        /// Resource path as a JSON object holding a fixed return set id.
        /// </summary>
        public const string taxReturnLogicResource = @"{""path"":""/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration""}";
    }
}
