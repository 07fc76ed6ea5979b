using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Refund monitor data model.
    /// </summary>
    public class RefundMonitorDataModel        
    {
        /// <summary>
        /// Region type
        /// </summary>
        private MonitorArea myRegionType;
        /// <summary>
        /// Region label
        /// </summary>
        private string myLabel;
        /// <summary>
        /// Region amount
        /// </summary>
        private string myAmount;
        /// <summary>
        /// download from wte
        /// </summary>
        private bool myIsDownload;
        /// <summary>
        /// Is taxdue or refund or none
        /// </summary>
        private bool myIsTaxDue;
        /// <summary>
        /// State postal code
        /// </summary>
        private string myPostalCode;
        /// <summary>
        /// MCT Code
        /// </summary>
        private string myMCTCode;
        /// <summary>
        /// TemplateId
        /// </summary>
        private string myTemplateId;
        /// <summary>
        /// CopyId 
        /// </summary>
        private string myCopyId;
        /// <summary>
        /// Resident state
        /// </summary>
        private bool myIsResidentState;
        /// <summary>
        /// Tax summary contains all regions
        /// </summary>
        private string myTaxSummary;


        /// <summary>
        /// Initializes a new instance of the <see cref="RefundMonitorDataModel"/> class.
        /// </summary>
        /// <param name="enumArea">The enum area.</param>
        public RefundMonitorDataModel(MonitorArea enumArea)
        {
            // All other fields keep their defaults, so IsStarted returns false until a copy id is
            // set.
            RegionType = enumArea;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RefundMonitorDataModel"/> class.
        /// </summary>
        /// <param name="enumArea">The enum area.</param>
        /// <param name="sLabel">The s label.</param>
        /// <param name="sAmount">The s amount.</param>
        /// <param name="bIsTaxDue">if set to <c>true</c> [b is tax due].</param>
        /// <param name="bIsDownload">if set to <c>true</c> [b is download].</param>
        /// <param name="sPostalCode">The s postal code.</param>
        /// <param name="sTemplateId">The s template id.</param>
        /// <param name="sCopyId">The s copy id.</param>
        public RefundMonitorDataModel(MonitorArea enumArea, string sLabel, string sAmount, bool bIsTaxDue, bool bIsDownload, string sPostalCode, string sTemplateId, string sCopyId, bool bIsResidentState, string taxSummaryContent, string sMCTCode)
        {
            // Parameter order differs from field order. Resident state, summary content and MCT
            // code come last.
            RegionType = enumArea;
            Label = sLabel;
            Amount = sAmount;
            IsTaxDue = bIsTaxDue;
            IsDownload = bIsDownload;
            PostalCode = sPostalCode;
            TemplateId = sTemplateId;
            CopyId = sCopyId;
            IsResidentState = bIsResidentState;
            TaxSummary = taxSummaryContent;
            MCTCode = sMCTCode;
        }

        /// <summary>
        /// Determines whether this instance is started.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is started; otherwise, <c>false</c>.
        /// </returns>
        public bool IsStarted()
        {
            // A region counts as started only when it has a non-empty copy id.
            if (string.IsNullOrEmpty(myCopyId))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Gets or sets the type of the region.
        /// </summary>
        /// <value>The type of the region.</value>
        public MonitorArea RegionType
        {
            get { return myRegionType; }
            set { myRegionType = value; }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label
        {
            get { return myLabel; }
            set { myLabel = value; }
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount.</value>
        public string Amount
        {
            // The amount is kept as text exactly as supplied, and it is not parsed.
            get { return myAmount; }
            set { myAmount = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is download.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is download; otherwise, <c>false</c>.
        /// </value>
        public bool IsDownload
        {
            get { return myIsDownload; }
            set { myIsDownload = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tax due.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is tax due; otherwise, <c>false</c>.
        /// </value>
        public bool IsTaxDue
        {
            get { return myIsTaxDue; }
            set { myIsTaxDue = value; }
        }

        /// <summary>
        /// Gets or sets the postal code.
        /// </summary>
        /// <value>The postal code.</value>
        public string PostalCode
        {
            get { return myPostalCode; }
            set { myPostalCode = value; }
        }

        /// <summary>
        /// Gets or sets MCT Code.
        /// </summary>
        /// <value>The MCT code.</value>
        public string MCTCode
        {
            get { return myMCTCode; }
            set { myMCTCode = value; }
        }

        /// <summary>
        /// Gets or sets the template id.
        /// </summary>
        /// <value>The template id.</value>
        public string TemplateId
        {
            get { return myTemplateId; }
            set { myTemplateId = value; }
        }

        /// <summary>
        /// Gets or sets the copy id.
        /// </summary>
        /// <value>The copy id.</value>
        public string CopyId
        {
            get { return myCopyId; }
            set { myCopyId = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is resident state.
        /// </summary>
        /// <value>
        /// true if resident state.
        /// </value>
        public bool IsResidentState
        {
            get { return myIsResidentState; }
            set { myIsResidentState = value; }
        }

        /// <summary>
        /// Gets or sets the tax summary.
        /// </summary>
        /// <value>The tax summary.</value>
        public string TaxSummary
        {
            get { return myTaxSummary; }
            set { myTaxSummary = value; }
        }
    }
}
