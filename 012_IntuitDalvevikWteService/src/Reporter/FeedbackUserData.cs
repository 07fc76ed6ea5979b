/*
 * Holds the nine text values a user supplies with feedback, such as the comment, category choices
 * and contact details, as plain settable strings that start empty. FeedbackViewModel edits Comment
 * and CustomerEmail through its bindings and passes the whole object to the feedback service on
 * submit.
 */
namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    using Intuit.Dalvevik.Map;

    public class FeedbackUserData
    {
        /// <summary>
        /// Empty-string defaults mean an untouched field reads as "" rather than null; setters
        /// store whatever they get, null included.
        /// </summary>
        private string myProblemCategory = "";
        private string myMajorCategory = "";
        private string myMinorCategory = "";
        private string myComment = "";
        private string myOriginalQuestion = "";
        private string myRelevancy = "";
        private string myCustomerName = "";
        private string myCustomerEmail = "";
        private string myCustomerPhone = "";

        public string ProblemCategory
        {
            get
            {
                return myProblemCategory;
            }
            set
            {
                myProblemCategory = value;
            }
        }

        public string MajorCategory
        {
            get
            {
                return myMajorCategory;
            }
            set
            {
                myMajorCategory = value;
            }
        }

        public string MinorCategory
        {
            get
            {
                return myMinorCategory;
            }
            set
            {
                myMinorCategory = value;
            }
        }

        /// <summary>
        /// FeedbackViewModel checks Comment before it enables submit, which requires at least one
        /// non-whitespace character.
        /// </summary>
        public string Comment
        {
            get
            {
                return myComment;
            }
            set
            {
                myComment = value;
            }
        }
        public string OriginalQuestion
        {
            get
            {
                return myOriginalQuestion;
            }
            set
            {
                myOriginalQuestion = value;
            }
        }
        public string Relevancy
        {
            get
            {
                return myRelevancy;
            }
            set
            {
                myRelevancy = value;
            }
        }

        /// <summary>
        /// The contact fields are independent, and this class requires none of them.
        /// </summary>
        public string CustomerName
        {
            get
            {
                return myCustomerName;
            }
            set
            {
                myCustomerName = value;
            }
        }

        /// <summary>
        /// CustomerEmail is stored as typed, with no format check here.
        /// </summary>
        public string CustomerEmail
        {
            get
            {
                return myCustomerEmail;
            }
            set
            {
                myCustomerEmail = value;
            }
        }

        public string CustomerPhone
        {
            get
            {
                return myCustomerPhone;
            }
            set
            {
                myCustomerPhone = value;
            }
        }
    }
}
