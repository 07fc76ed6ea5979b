using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Net;

namespace Intuit.Jalrato.Foundations.Portability {
    /// <summary>
    /// <code>SpcfValidationErrorDetail</code> class represents a non-fatal 
    /// validation error detail, it contains description, details and help for
    /// the validation error.
    /// 
    /// As of 1.3.0, this is a very simple data structure.
    /// It has members and appropriate Get/Set/Add methods.    
    /// 
    /// <version>Jan 28, 2006</version>
    /// <since>SPC-F API v1.3</since>
    /// </summary>
    internal class SpcfValidationErrorDetail {

        /// <summary>
        /// Every text field and HelpURL start null and are never checked, so null stays a legal
        /// value throughout.
        /// </summary>
        private string mProblemMessage;
        private string mSolutionMessage;
        private string mSupportMessage;
        private string mCategory;
        private string mSeverity;
        private string mHelpId;
        private string mHelpContext;
        private SpcfUrl mHelpURL;       
        /// <summary>
        /// Starts null here, but both constructors replace it with a new empty list before
        /// returning.
        /// </summary>
        private SpcfList<SpcfValidationErrorDetailField> mErrorDetailFieldList = null;

        /// <summary>
        /// Builds the list through the shared factory so AddValidationErrorDetailField works
        /// straight away; all text fields and HelpURL stay null.
        /// </summary>
        public SpcfValidationErrorDetail() {
            SpcfFactory factory = SpcfFactory.Instance;
            mErrorDetailFieldList = factory.CreateArrayList<SpcfValidationErrorDetailField>();
        }
        
        /// <summary>
        /// Stores each argument as given, with no null or empty checks; the field list starts
        /// empty, as in the parameterless constructor.
        /// </summary>
        public SpcfValidationErrorDetail(string problemMessage, string solutionMessage, string supportMessage, string category, string severity, string helpId, string helpContext, SpcfUrl helpURL) {
			SpcfFactory factory = SpcfFactory.Instance;
            mErrorDetailFieldList = factory.CreateArrayList<SpcfValidationErrorDetailField>();
           
            mProblemMessage = problemMessage;
            mSolutionMessage = solutionMessage;
            mSupportMessage = supportMessage;
            mCategory = category;
            mSeverity = severity;
            mHelpId = helpId;
            mHelpContext = helpContext;
            mHelpURL = helpURL;
        }

        /// <summary>
        /// Appends to whichever list ValidationErrorDetailFieldList holds at the time, with no
        /// duplicate or null check, and returns the same reference it was given.
        /// </summary>
        public virtual SpcfValidationErrorDetailField AddValidationErrorDetailField(SpcfValidationErrorDetailField entry) {
            //Add to collection and return...
            mErrorDetailFieldList.Add(entry);
            return entry;
        }

        /// <summary>
        /// This method returns the Category property.
        /// 
        /// <returns>the Category property</returns>
        /// </summary>
        public virtual string Category {
            get {
                return mCategory;
            }
            // Category and Severity accept any string; no set of allowed values is enforced here.
            set  {
                this.mCategory = value;
            }
        }

        /// <summary>
        /// This method returns the ErrorDetailFieldList property.
        /// 
        /// <returns>a collection of SpcfValidationErrorDetailField</returns>
        /// </summary>
        public virtual SpcfList<SpcfValidationErrorDetailField> ValidationErrorDetailFieldList {
            // Returns the live list, not a copy, so additions through it are seen by this detail.
            get {
                return mErrorDetailFieldList;
            }
            // Replaces the whole list; entries added before are no longer reachable through this
            // detail.
            set {
                this.mErrorDetailFieldList = value;
            }
        }

        /// <summary>
        /// This method returns the HelpContext property.
        /// 
        /// <returns>the HelpContext property</returns>
        /// </summary>
        public virtual string HelpContext {
            get {
                return mHelpContext;
            }
            set  {
                this.mHelpContext = value;
            }
        }

        /// <summary>
        /// This method returns the HelpId property.
        /// 
        /// <returns>the HelpId property</returns>
        /// </summary>
        public virtual string HelpId {
            get {
                return mHelpId;
            }
            set  {
                this.mHelpId = value;
            }
        }

        /// <summary>
        /// This method returns the HelpURL property.
        /// 
        /// <returns>the HelpURL property</returns>
        /// </summary>
        public virtual SpcfUrl HelpURL {
            get {
                return mHelpURL;
            }
            set  {
                this.mHelpURL = value;
            }
        }

        /// <summary>
        /// This method returns the ProblemMessage property.
        /// 
        /// <returns>the ProblemMessage property</returns>
        /// </summary>
        public virtual string ProblemMessage {
            get {
                return mProblemMessage;
            }
            set  {
                this.mProblemMessage = value;
            }
        }

        /// <summary>
        /// This method returns the Severity property.
        /// 
        /// <returns>the Severity property</returns>
        /// </summary>
        public virtual string Severity {
            get {
                return mSeverity;
            }
            set  {
                this.mSeverity = value;
            }
        }

        /// <summary>
        /// This method returns the SolutionMessage property.
        /// 
        /// <returns>the SolutionMessage property</returns>
        /// </summary>
        public virtual string SolutionMessage {
            get {
                return mSolutionMessage;
            }
            set  {
                this.mSolutionMessage = value;
            }
        }

        /// <summary>
        /// This method returns the SupportMessage property.
        /// 
        /// <returns>the SupportMessage property</returns>
        /// </summary>
        public virtual string SupportMessage {
            get {
                return mSupportMessage;
            }
            set  {
                this.mSupportMessage = value;
            }
        }

    }
}
