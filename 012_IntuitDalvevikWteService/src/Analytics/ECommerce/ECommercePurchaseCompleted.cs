/*
 * Records a completed purchase: its result, purchase type, formset id, target SKU and entitled
 * source, all stored as text.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class ECommercePurchaseCompleted : ApplicationMetrics
    {
        public string Result { get; set; }
        public string PurchaseType { get; set; }
        public string FormsetId { get; set; }
        public string TargetSku { get; set; }
        public string EntitledSource { get; set; }
    }
}
