namespace Intuit.Dalvevik.Wte.Service.EasyStep.Finish.Personal
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using Intuit.Dalvevik.Wte.Service.Authentication;
    using Intuit.Dalvevik.Wte.Service.Fuego.Services;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;
    using Kernel;
    using Newtonsoft.Json;

    /// <summary>
    /// Helper class for single health care function
    /// </summary>
    public class AffordableCareActHelper
    {
        #region "Nested classes"
        /// <summary>
        /// Serialized by DataContractJsonSerializer, so the public field names become the JSON
        /// keys; renaming a field changes the payload.
        /// </summary>
        public class ACAApplicantHealthCareInformation
        {
            /// <summary>
            /// Always sent as false; it is set explicitly in GetRequiredDataFromForms.
            /// </summary>
            public bool _7216flag;
            public ACAApplicantDetails applicant;
            /// <summary>
            /// Stays null when the spouse birth date does not parse as a date.
            /// </summary>
            public ACADOB spouse;
            /// <summary>
            /// Null rather than empty when no dependant birth date parses.
            /// </summary>
            public List<ACADOB> dependents;
        }

        /// <summary>
        /// A birth date alone, used for the spouse and each dependant; birthdate is formatted as
        /// yyyy-MM-dd.
        /// </summary>
        public class ACADOB
        {
            public string birthdate;
        }

        public class ACAApplicantDetails : ACADOB
        {
            /// <summary>
            /// Stays 0 when the AGI field is empty or not numeric.
            /// </summary>
            public double agi;
            public bool married;
            public string state;
            public string zipcode;
        }

        /// <summary>
        /// The numeric values match the suffix of the 1040 filing-status fields FS1 to FS5, which
        /// IsApplicantMarried relies on.
        /// </summary>
        public enum ApplicantFilingStatus
        {
            Single = 1,
            Married_Filing_Jointly = 2,
            Married_Filing_Separately = 3,
            Head_Of_Household = 4,
            Qualifying_Widow = 5
        }

        #endregion

        #region Private Constants

        internal const string FORMID_1040 = "F1040";
        internal const string FIELDID_AGI = "L33";

        internal const string FORMID_FINFOWKS = "FINFOWKS";
        internal const string FIELDID_APPLICANT_DOB = "TDOB";
        internal const string FIELDID_APPLICANTS_SPOUSE_DOB = "SDOB";
        internal const string FIELDID_APPLICANTS_DEPENDENT_DOB = "DOB";
        internal const string FIELDID_APPLICANT_ZIP = "ZIP";
        internal const string FIELDID_APPLICANT_ST = "ST";
        /// <summary>
        /// A prefix: IsApplicantMarried appends 1 to 5 to it.
        /// </summary>
        internal const string FIELDID_APPLICANT_FILINGSTATUS = "FS";

        internal const string FORMID_FWDEPINF = "FWDEPINF";

        internal const string FORMID_8965 = "F8965";
        internal const string FIELDID_SHARED_RESP_PAYMENT = "MECPNSUM";

        private const string JSON_EXPECTED_DATE_FORMAT = "yyyy-MM-dd";
        private const string ACA_ENDPOINT = "Endpoint.ACA";
        #endregion

        internal static string ProductDetails
        {
            get
            {
                // Joined with the configured edition, e.g. "TurboTax Windows 2015 unknown" when no
                // edition is configured.
                String basicstr = "TurboTax Windows 2015 ";
                String productEdition = Intuit.Dalvevik.Map.ConfigManager.GetString(ConfigConst.ProductAttributes, "Edition", "unknown");

                return basicstr + productEdition;
            }
        }

        /// <summary>
        /// Find out the size of the individual shared responsibility penalty
        /// </summary>
        /// <returns>size of the penalty in tax year dollars</returns>
        public static int PenaltyAmount()
        {
            // Stays 0 when the service cannot be resolved, the field is empty, or parsing fails.
            int penalty = 0;
            try
            {
                ITaxDataModelService tdms = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
                if (tdms != null)
                {
                    string penaltyValue = tdms.GetFormFieldValue(FORMID_8965, FIELDID_SHARED_RESP_PAYMENT);
                    // The value is parsed as a double and then rounded to the nearest int;
                    // Convert.ToInt32 rounds halves to even, so "695.5" gives 696 and "694.5"
                    // gives 694.
                    penalty = string.IsNullOrEmpty(penaltyValue) ? 0 : Convert.ToInt32(double.Parse(penaltyValue));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Failed on fetching ACA penalty amount");
                Logger.Instance().Error(ex);
            }
            return penalty;
        }
        
        /// <summary>
        /// Find out if the applicant should be considered exempt for CMS reasons
        /// </summary>
        /// <returns></returns>
        public static bool CMSExemption()
        {
            // Any failure is logged and reported as not exempt.
            try
            {
                return FuegoServicesManager.Instance.IsClaimingCMSExemption();
            }
            catch(Exception ex)
            {
                Logger.Instance().Error("Failed on fetching ACA CMS Exemption information from FuegoServicesManager->IsClaimingCMSExemption()");
                Logger.Instance().Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Start (but do not create) the browser displaying the Obamacare Health plans that might suit this customer
        /// </summary>
        public static void BrowseInsurancePlans()
        {
            // Create a single JSON string representing the customer data we have gleaned from the client
            string json = CreateJSONData();
            // An empty string means gathering or serialization failed, so no browser is opened.
            if (!string.IsNullOrEmpty(json))
            {
                // Create a serialized JSON string version bits of additional, pertinent, payload data
                string encodedJson = GenerateBase64EncodedJSON(json);
                // start the browser at the ACA endpoint...
                StartBrowserAtACAEndpoint(encodedJson);
            }
        }

        /// <summary>
        /// Encode a JSON string as Base64 of its UTF-8 bytes
        /// </summary>
        /// <param name="json">A JSON format string</param>
        /// <returns>The Base64 encoded string</returns>
        public static string GenerateBase64EncodedJSON(string json)
        {
            // UTF-8 keeps non-ASCII characters (e.g. in a state value) intact before Base64.
            byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
            return Convert.ToBase64String(jsonBytes);
        }

        /// <summary>
        /// Find the object tax data that is relevent for sending over to Obamacare
        /// </summary>
        /// <returns>A JSON format string representing the customer</returns>
        public static string CreateJSONData()
        {
            // Returned unchanged when form data cannot be gathered or serialization throws.
            string json = string.Empty;
            // First gather the customer data we need from the tax file
            ACAApplicantHealthCareInformation healthInformation = GetRequiredDataFromForms();
            if (healthInformation != null)
            {
                try
                {
                    using (MemoryStream stream1 = new MemoryStream())
                    {
                        DataContractJsonSerializer ddd = new DataContractJsonSerializer(typeof(ACAApplicantHealthCareInformation));
                        ddd.WriteObject(stream1, healthInformation);
                        // Rewind so the reader starts at the written JSON rather than at the end
                        // of the stream.
                        stream1.Position = 0;
                        StreamReader sr = new StreamReader(stream1);
                        json = sr.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Failed in creating JSON from applicant details");
                    Logger.Instance().Error(ex);
                }
            }
            return json;
        }

        /// <summary>
        /// Start the browser at the end point for Individual Tax Exemtion needs
        /// </summary>
        /// <param name="encodedjson">A Base64 encoded string in json</param>
        private static void StartBrowserAtACAEndpoint(string encodedjson)
        {
            // The configured endpoint is a format string: {0} receives the encoded payload and {1}
            // the product details.
            String endpoint = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, ACA_ENDPOINT, string.Empty);
            OAuthBase parser = new OAuthBase();
            // Without a configured endpoint nothing is opened.
            if (!String.IsNullOrEmpty(endpoint))
            {
                // Base64 can contain '+', '/' and '=', so it is URL-encoded before going into the
                // query.
                JumpToUrl.StartBrowserAtUrl(String.Format(endpoint, parser.UrlEncode(encodedjson), parser.UrlEncode(ProductDetails)));
            }            
        }

        /// <summary>
        /// Gather the tax data required for ACA browsing
        /// </summary>
        /// <returns>An ACAApplicantHealthCareInformation object</returns>
        private static ACAApplicantHealthCareInformation GetRequiredDataFromForms()
        {
           // Null is returned when the service is missing or an exception occurs before creation;
           // a partial object is returned if an exception occurs after it.
           ACAApplicantHealthCareInformation healthCareInfo = null;

            try
            {
                ITaxDataModelService tdms = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
                if (tdms != null)
                {
                   healthCareInfo = new ACAApplicantHealthCareInformation();
                   healthCareInfo._7216flag = false;
                   healthCareInfo.applicant = new ACAApplicantDetails();

                // Applicant's DOB
                DateTime tempDateTime;
                // A birth date that does not parse leaves birthdate null instead of failing the
                // whole gather.
                if (DateTime.TryParse(tdms.GetFormFieldValue(FORMID_FINFOWKS, FIELDID_APPLICANT_DOB), out tempDateTime))
                {
                    healthCareInfo.applicant.birthdate = tempDateTime.ToString(JSON_EXPECTED_DATE_FORMAT);
                }

                // Applicant's AGI for 2012 (or maybe the latest tax year)
                double tempDouble;
                if (double.TryParse(tdms.GetFormFieldValue(FORMID_1040, FIELDID_AGI), out tempDouble))
                {
                    healthCareInfo.applicant.agi = tempDouble;
                }

                // Applicant's ST
                healthCareInfo.applicant.state = tdms.GetFormFieldValue(FORMID_FINFOWKS, FIELDID_APPLICANT_ST);

                // Applicant's ZIP
                healthCareInfo.applicant.zipcode = tdms.GetFormFieldValue(FORMID_FINFOWKS, FIELDID_APPLICANT_ZIP);

                // Applicant's Marital Status
                healthCareInfo.applicant.married = IsApplicantMarried(tdms);

                // Applicant's Spouse DOB
                if (DateTime.TryParse(tdms.GetFormFieldValue(FORMID_FINFOWKS, FIELDID_APPLICANTS_SPOUSE_DOB), out tempDateTime))
                {
                    // The spouse object is created only when a valid date exists, so single filers
                    // send no spouse.
                    healthCareInfo.spouse = new ACADOB
                    {
                        birthdate = tempDateTime.ToString(JSON_EXPECTED_DATE_FORMAT)
                    };
                }

                // Dependents DOB
                healthCareInfo.dependents = GetDependentsDOB(tdms);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Failed in gathering data from tax file");
                Logger.Instance().Error(ex);
            }
            return healthCareInfo;
        }

        /// <summary>
        /// Collect of list of Dependent DOBs if there are any
        /// </summary>
        /// <param name="tdms">Instance of TaxDataModelService</param>
        /// <returns>A List of ACADOB objects</returns>
        private static List<ACADOB> GetDependentsDOB(ITaxDataModelService tdms)
        {
            // Returns null both for a null service and for no valid dependant dates.
            if (tdms != null)
            {
                List<ACADOB> dobList = new List<ACADOB>();

                // Dependents DOB
                int numDependents = tdms.GetNumOfFormCopies(FORMID_FWDEPINF);

                // Form copies are indexed from 1, so the loop runs from 1 to the copy count
                // inclusive.
                for (int i = 1 ; i <= numDependents; ++i)
                {
                    DateTime tempDateTime;
                    // Dependants whose date does not parse are skipped, so the list can be shorter
                    // than the copy count.
                    if (DateTime.TryParse(tdms.GetFormFieldValue(FORMID_FWDEPINF, FIELDID_APPLICANTS_DEPENDENT_DOB, 0, i), out tempDateTime))
                    {
                        dobList.Add(new ACADOB
                        {
                            birthdate = tempDateTime.ToString(JSON_EXPECTED_DATE_FORMAT)
                        });
                    }
                }

                if(dobList.Count > 0)
                {
                    return dobList;
                }
            }
            return null;
        }

        /// <summary>
        /// Determines if the applicant is married
        /// </summary>
        /// <param name="tdms">Instance of TaxDataModelService</param>
        /// <returns>true if the applicant is married, false if it's otherwise</returns>
        private static bool IsApplicantMarried(ITaxDataModelService tdms)
        {
            // Applicant's Filing Status
            string FilingStatus = string.Empty;
            // After the loop, count is the number of the first non-empty FSn field, which equals
            // the ApplicantFilingStatus value.
            int count = 0;
            // Checks FS1 to FS5 in order; if all are empty, count ends at 5 and the result is not
            // married.
            while(string.IsNullOrEmpty(FilingStatus) && count < 5)
            { 
                FilingStatus = tdms.GetFormFieldValue(FORMID_1040, FIELDID_APPLICANT_FILINGSTATUS + (++count).ToString());
            }
            // Example: FS1 empty and FS2 set gives count 2, Married_Filing_Jointly, so the result
            // is true.
            return (count == (int)ApplicantFilingStatus.Married_Filing_Jointly ||
                    count == (int)ApplicantFilingStatus.Married_Filing_Separately);
        }
    }
}
