using System;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Finish.Personal
{
    /// <summary>
    /// This class defines properties for the Pure Rule Survey form.
    /// </summary>
    public class SurveyUserData
    {
        #region Private Fields

        /// <summary>
        /// Every value is a string, counts and amounts included. The caller sets the rating and
        /// comments, and QualtricsSurveyEngine.GatherUserData fills the rest.
        /// </summary>
        private string surveyRating;
        private string surveyComments;
        private string primaryID;
        private string machineID;
        private string product;
        private string sku;
        private string taxYear;
        private string releaseVersion;
        private string os;
        private string mediaType;
        private string channel;
        private string returns;
        private string medium;
        private string partner;
        private string refundAmount;
        private string noOfFamilyMembers;
        private string filingStatus;
        private string acaPenaltyAmount;
        
        #endregion

        #region Public Properties
        
        /// <summary>
        /// Gets or sets the survey rating.
        /// </summary>
        /// <value>The survey rating.</value>
        public string SurveyRating
        {
            // Kept as text; the engine parses it to an int and sends 0 when it is not numeric.
            get { return surveyRating; }
            set { surveyRating = value; }
        }

        /// <summary>
        /// Gets or sets the survey comments.
        /// </summary>
        /// <value>The survey comments.</value>
        public string SurveyComments
        {
            // A null value is sent to the survey service as an empty string.
            get { return surveyComments; }
            set { surveyComments = value; }
        }
        
        /// <summary>
        /// Gets or sets the Primary identifier.
        /// </summary>
        /// <value>The survey identifier.</value>
        public string PrimaryID
        {
            // The tax return id without braces, or "" when no return is active.
            get { return primaryID; }
            set { primaryID = value; }
        }

        /// <summary>
        /// Gets/sets the Machine Id
        /// </summary>
        public string MachineID
        {
            get { return machineID; }
            set { machineID = value; }
        }
        
        /// <summary>
        /// Gets/sets the Product
        /// </summary>
        public string Product
        {
            get { return product; }
            set { product = value; }
        }

        /// <summary>
        /// Gets/sets the SKU
        /// </summary>
        public string SKU
        {
            get { return sku; }
            set { sku = value; }
        }

        /// <summary>
        /// Gets or sets the Tax Year.
        /// </summary>
        /// <value>The TaxYear.</value>
        public string TaxYear
        {
            get { return taxYear; }
            set { taxYear = value; }
        }

        /// <summary>
        /// Gets/sets the Release Version
        /// </summary>
        public string ReleaseVersion
        {
            get { return releaseVersion; }
            set { releaseVersion = value; }
        }

        /// <summary>
        /// Gets a value indicating  OS
        /// </summary>
        public string OS
        {
            get { return os; }
            set { os = value; }
        }

        /// <summary>
        /// Gets/sets the media type
        /// </summary>
        public string MediaType
        {
            get { return mediaType; }
            set { mediaType = value; }
        }

        /// <summary>
        /// Gets/sets Channel
        /// </summary>
        public string Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        /// <summary>
        /// Gets/sets Returns
        /// </summary>
        public string Returns
        {
            get { return returns; }
            set { returns = value; }
        }

        /// <summary>
        /// Gets or sets the Medium
        /// </summary>
        public String Medium
        {
            get { return medium; }
            set { medium = value; }
        }
        
        /// <summary>
        /// Gets/sets the partner
        /// </summary>
        public String Partner
        {
            get { return partner; }
            set { partner = value; }
        }

        /// <summary>
        /// Gets/sets the RefundAmount
        /// </summary>
        public String RefundAmount
        {
            // Negative for a balance due, positive from the refund line, and "0" when both are
            // empty.
            get { return refundAmount; }
            set { refundAmount = value; }
        }

        /// <summary>
        /// Gets/sets the NoOfFamilyMembers
        /// </summary>
        public String NoOfFamilyMembers
        {
            get { return noOfFamilyMembers; }
            set { noOfFamilyMembers = value; }
        }

        /// <summary>
        /// Gets/sets the FilingStatus
        /// </summary>
        public String FilingStatus
        {
            // One of Single, MFJ, MFS, HOH or Qualifying Widow(er), or "" when no filing-status
            // field is set.
            get { return filingStatus; }
            set { filingStatus = value; }
        }

        /// <summary>
        /// Gets/sets the ACAPenaltyAmount
        /// </summary>
        public String ACAPenaltyAmount
        {
            get { return acaPenaltyAmount; }
            set { acaPenaltyAmount = value; }
        }

        #endregion
    }
    /// <summary>
    /// Property names are the JSON keys sent to the survey service, so renaming one changes the
    /// payload.
    /// </summary>
    public class QualtricsSurveyResponse
    {
        public string eventName {get; set;}
        public string serviceName {get; set;}
        public EventMetaData eventMetaData {get; set;}
        public CustomAttributes customAttributes {get; set;}
        public SurveyResponse surveyResponse {get; set;}
    }

    public class EventMetaData
    {
        /// <summary>
        /// A 10-digit string built from two random 5-digit numbers.
        /// </summary>
        public string authId {get; set;}
        public string createdDate {get; set;}
    }

    public class CustomAttributes
    {
        /// <summary>
        /// JsonProperty sets keys containing spaces; the service sees these names, not the C#
        /// names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Primary ID")]
        public string PrimaryID {get; set;}

        [Newtonsoft.Json.JsonProperty(PropertyName = "Primary ID Desc")]
        public string PrimaryIDDesc {get; set;}
        public string MachineID {get; set;}
        public string Product {get; set;}
        public string SalesChannel {get; set;}
        public string TaxYear {get; set;}
        public string SKU {get; set;}
        public string ReleaseVersion {get; set;}
        public string OS {get; set;}
        public string Returns {get; set;}
        public string FilingStatus {get; set;}
        public string MediaType {get; set;}
        public string Partner {get; set;}
        public string RefundAmount {get; set;}
        public string ACAPenaltyAmount {get; set;}
        public string userLanguage {get; set;}

        [Newtonsoft.Json.JsonProperty(PropertyName = "Survey Type")]
        public string SurveyType {get; set;}

        [Newtonsoft.Json.JsonProperty(PropertyName = "Region Iso Code")]
        public string RegionISOCode {get; set;}
        public string Channel {get; set;}
    }

    public class SurveyResponse
    {
        /// <summary>
        /// These property names become the JSON keys. This one carries the numeric rating, and the
        /// _TEXT one carries the comments.
        /// </summary>
        public Int32 QID1310589446 {get; set;}
        public string QID1310589447_TEXT {get; set;}
    }
}
