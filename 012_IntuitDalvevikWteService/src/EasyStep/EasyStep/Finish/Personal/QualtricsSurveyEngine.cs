/*
 * Collects details about the installation and the active tax return, combines them with the user's
 * rating and comment, and posts them as JSON to a survey endpoint read from product configuration.
 * Submit drives the whole flow. GatherUserData fills a SurveyUserData from entitlement
 * configuration and tax form fields, which are read through GetFormFieldValue.
 * PrepareSurveyResponse maps that data into the QualtricsSurveyResponse tree, and the serialized
 * tree is sent with a bearer token and extra headers. A successful post writes a per-return
 * preference, and failures up to and including the post are caught and logged. Survey metrics are
 * then published on the event mediator whatever the outcome, and callers share one instance
 * through Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Analytics.Application;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Filing;
using System.Reflection;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Finish.Personal
{
    #region QualtricsSurveyEngine

    /// <summary>
    /// This class is the central point for the Pure Rule Surveys business logic.
    /// It defines properties and methods for processing user request and site response for PRS Survey.
    /// </summary>
    public class QualtricsSurveyEngine
    {
        #region Private Constants

        private const string eventName = "PostEFile";
        private const string serviceName = "TurboTax Desktop";

        // Start MapReporter config constants.
        private const string FORM_FIELD_REFUND = "STATUS.L13";
        /// <summary>
        /// Each FORM_FIELD value has the shape FORM.FIELD, because GetFormFieldValue splits on the
        /// dot and uses the first two parts as form and field names.
        /// </summary>
        private const string FORM_FIELD_BALANCEDUE = "STATUS.L14";
        private const string FORM_FIELD_FAMILY_MEMBERS = "F8962.TOTEXCNT";
        private const string FORM_FIELD_ACA_PENALTY = "F8965.MECPNSUM";
        //End MapReporter config constants

        // Filing Status form fields
        private const string FORM_FIELD_FILING_STATUS = "FINFOWKS.FS1|FINFOWKS.FS2|FINFOWKS.FS3|FINFOWKS.FS4|FINFOWKS.FS5";
        
        // SKU Form Fields
        private const string FORM_FIELD_INITIAL_SKU = "FONLINE.INITPROD";
        private const string FORM_FIELD_FINAL_SKU = "FONLINE.PRODTYPE";

        // Survey Question Tags
        //QID172 said: Overall, how likely are you to recommend TurboTax to your friends and colleagues?
        private const string SURVEY_QUES_TAG_RATING = "RATING";

        //QID232 said: Thank you for taking the survey. I'm curious, what was the primary reason for your answer above?
        private const string SURVEY_QUES_TAG_RATINGWHY = "WHY";
        private const string SURVEY_QUES_TAG_INITIALSKU = "ISKU";
        private const string SURVEY_QUES_TAG_FINALSKU = "FSKU";
        private const string SURVEY_QUES_TAG_NUMFAMILYMEMBER = "NFM";
        private const string SURVEY_QUES_TAG_FILINGSTATUS = "FS";
        private const string SURVEY_QUES_TAG_REFUND = "RBD";
        private const string SURVEY_QUES_TAG_ACAPENALTY = "ACAP";

        #endregion

        #region Private Fields

        /// <summary>
        /// Instance of QualtricsSurveyEngine
        /// </summary>
        private static QualtricsSurveyEngine myInstance;

        /// <summary>
        /// Path to XML file which has the DirectSupport Survey server info.
        /// </summary>
        private string myTestPRSSurveyInfoMapXMLLocation;

        #endregion

        #region Singleton

        /// <summary>
        /// Returns instance of QualtricsSurveyEngine
        /// </summary>
        public static QualtricsSurveyEngine Instance
        {
            get
            {
                // The instance is created on first read and then reused, so every caller works
                // with the same engine and the same test XML location.
                if (myInstance == null)
                    myInstance = new QualtricsSurveyEngine();
                return myInstance;
            }
            set
            {
                // Assigning a value replaces the shared engine for all later callers, and
                // assigning null makes the next read create a fresh one.
                myInstance = value;
            }
        }

        #endregion
    
        #region Public Properties

        /// <summary>
        /// Random XML file needed for testing DirectSupport Survey service API without connecting to the server.
        /// </summary>
        internal string TestPRSSurveyInfoMapXMLLocation
        {
            get { return myTestPRSSurveyInfoMapXMLLocation; }
            set { myTestPRSSurveyInfoMapXMLLocation = value; }
        }

        #endregion
    
        #region Public Method

        /// <summary>
        /// Submit the collected site survey response to the Qualtrics Survey Service after Completing TurboTax Desktop
        /// </summary>
        ///<param name="surveyData"></param>
        public void Submit(SurveyUserData surveyData)
        {
            // The flag starts true and is cleared either on a non-OK status or on any exception,
            // so the success log below runs only when the post completed with OK.
            bool isResponseSaved = true;
            Endpoint endpoint = null;
            String surveySubmittedJson = String.Empty;
            string statusCode = string.Empty;

            try
            {
                // Gathering has to come first, because PrepareSurveyResponse only copies fields
                // that GatherUserData has already written into surveyData.
                GatherUserData(surveyData);

                QualtricsSurveyResponse prsSurveyResponse = PrepareSurveyResponse(surveyData);

                // The JSON is kept in an outer variable so that trace logging after the try block
                // can still print it, even if a later step throws.
                surveySubmittedJson = CreateJSONForSurveyResponse(prsSurveyResponse);

                OAuth2Base t_OAuth2 = new OAuth2Base();

                // Getting the token can fail in two ways: a thrown exception, or a token that is
                // empty or whitespace. Both end in the catch block with isResponseSaved set to
                // false.
                BearerTokenResponse objAuth = t_OAuth2.GetAuthToken();
                
                if (string.IsNullOrWhiteSpace(objAuth.access_token))
                {
                    throw new Exception("Empty or null bearer token.");
                }

                // A new GUID is made for every call and sent as the Intuit_tid header, so each
                // submission carries its own transaction id.
                string tid = Guid.NewGuid().ToString();

                // The endpoint is kept outside the try block so trace logging can tell apart a
                // failure before the endpoint existed (null) from a failure after it was built.
                endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.QualtricsSurveyUrl");

                Uri qualtricsUri = new Uri(endpoint.Address);

                var host = qualtricsUri.Host;

                // The Host header is taken from the configured address, so it always matches the
                // URL being posted to.
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders()
                {
                    ContentType = "application/json",
                    Host = host
                };

                endpoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Authorization: Bearer {0}", objAuth.access_token));

                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");

                endpoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("intuit_originatingip:{0}", Connectivity.GetIPAddress()));

                endpoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Intuit_tid: {0}", tid));

                // The response status is compared as text. Only the exact string "OK" counts as
                // saved, and any other status clears the flag without raising an exception.
                statusCode = Ioc.Resolve<IWebResponse>().GetPostResponseWithStatus(endpoint, surveySubmittedJson, Encoding.UTF8).Status.ToString();

                if (statusCode != "OK")
                {
                    isResponseSaved = false;
                }
                else
                {
                    IBaseConfiguration wntaPreferences = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                    // After a successful post, the WhichSurvey preference for this tax return is
                    // set to -1, and the key ends with the return ID with its braces removed.
                    // StoreConfiguration then persists the change.
                    wntaPreferences.SetInteger("Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Finish.WhichSurvey." + GetTaxReturnID(),-1);
                    ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wntaPreferences);

                }
            }
            // Upon getting any exception we reset the flag
            catch (Exception exception) 
            {
                // The exception is swallowed here, so Submit itself does not throw for failures
                // raised inside the try block.
                isResponseSaved = false;
                Logger.Instance().Warn(exception);
                LoggerUtil.CloudLoggingError("PostEFileQualtricsSurvey", "Qualtrics-faliure: Exception while send POST request to Qualtrics Survey API.");
            }

            if (isResponseSaved == false)
            {
                LoggerUtil.CloudLoggingError("PostEFileQualtricsSurvey", "Qualtrics-faliure: Non 200 Response code from Qualtrics Survey.");
                Logger.Instance().Info("Survey response post unsuccessful.");
            }
            else
            {
                LoggerUtil.CloudLoggingError("PostEFileQualtricsSurvey", "Qualtrics-success: Got 200 Response code from Qualtrics Survey.");
            }
                
                // send the collected metrics
                SendSurveyMetrixToEflow(surveyData);
                // When tracing is on, the URL and payload are written in one trace entry and the
                // status code in a second. The builder is cleared between the two.
                if (Logger.Instance().IsTraceEnabled())
                {
                    StringBuilder sb = new StringBuilder();
                    if (endpoint != null)
                    {
                        sb.Append("\r\n");
                        sb.Append("Qualtrics Survey url = ");
                        sb.Append(endpoint.Address);
                        sb.Append("\r\n");
                        sb.Append("Survey data = ");
                        sb.Append(surveySubmittedJson);
                        Logger.Instance().Trace(sb.ToString());
                        sb.Remove(0, sb.Length);
                        sb.Append("Survey responseCode = ");
                        sb.Append(statusCode);
                        Logger.Instance().Trace(sb.ToString());
                    }
                    else
                    {
                        Logger.Instance().Error("Null Qualtrics survey Endpoint during logging.");
                    }
                }
        }
        #endregion

        private void SendSurveyMetrixToEflow(SurveyUserData surveyData)
        {
            // The rating and comment come from the caller. The refund amount and SKU were set by
            // GatherUserData, or stay unset if it threw first.
            Dictionary<string, string> metrics = new Dictionary<string, string>();
            metrics["QualtricsSurveyRating"] = surveyData.SurveyRating.ToString();
            metrics["QualtricsSurveyComments"] = surveyData.SurveyComments;
            metrics["QualtricsRefundAmount"] = surveyData.RefundAmount;
            metrics["QualtricsFinalSKU"] = surveyData.SKU;

            // Metrics go out as a MetricsEvent on the event mediator under the name
            // QualtricsSurvey. This is separate from the HTTP post.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent",
                    this, new MetricsAggregatorEventArgs("QualtricsSurvey", metrics));
        }

        private void GatherUserData(SurveyUserData surveyData)
        {
            // Passing false reads the initial product field (FONLINE.INITPROD), not the final one.
            surveyData.SKU = GetProductSKU(false);
            surveyData.OS = Environment.OSVersion.VersionString;
            
            IBaseConfiguration SvcConfiguration = ConfigManager.GetConfiguration(ConfigConst.ProductEntitlementAttributes);
            // When the Amend attribute is missing, it counts as false, and Partner and Channel
            // default to empty strings.
            bool isAmendSKU = SvcConfiguration.GetBoolean("Attributes.Amend", false);

            surveyData.Partner = SvcConfiguration.GetString("Attributes.Partner", string.Empty);
            string media = SvcConfiguration.GetString("Channel", string.Empty);

            surveyData.MediaType = getMediaType(media);

            // The sales channel comes from product configuration, with the Amend flag from
            // entitlement attributes as one input.
            surveyData.Channel = getChannel(isAmendSKU, SvcConfiguration);

            surveyData.ReleaseVersion = GetProductVersion();
            surveyData.Product = serviceName;
            surveyData.MachineID = EasyStepActions.MachineId;
            surveyData.TaxYear = "2023";
            surveyData.NoOfFamilyMembers = GetNoOfFamilyMembers();
            surveyData.FilingStatus = GetFilingStatus();
            IElectronicFilingInterop electronicFilingInterop = Ioc.TryResolve<IElectronicFilingInterop>();
            // Returns stays empty when no electronic filing interop is registered. Otherwise it
            // holds the text of the filing choice.
            surveyData.Returns = (electronicFilingInterop != null) ? Service.EasyStep.ElectronicFiling.ElectronicFiling.GetFilingChoice(electronicFilingInterop, false).ToString() : "";
            surveyData.PrimaryID = GetTaxReturnID();
            surveyData.RefundAmount = GetRefundAmount();
            surveyData.ACAPenaltyAmount = GetACAPenaltyAmount();
        }

        private string GetParticipantID()
        {
            string ParticipantId = "TTW-" + Guid.Empty;
            ITaxDataModelService taxService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxService != null && taxService.ActiveTaxReturnProject != null)
                ParticipantId = taxService.ActiveTaxReturnProject.Id + DateTime.Now.ToUniversalTime();

            return ParticipantId;
        }

        private string getMediaType(string salesChannel)
        {
            // Any value other than the Download name, including an empty channel, gives CD. For
            // example, "Download" gives "Download", and "" gives "CD".
            bool isSalesChannelDownload = salesChannel.Equals(MediaTypes.Download.ToString());
            String channelDefaultValue = MediaTypes.CD.ToString();
            if (isSalesChannelDownload)
            {
                channelDefaultValue = MediaTypes.Download.ToString();
            }

            return channelDefaultValue;

        }
        private static string getChannel(bool isAmendSKU, IBaseConfiguration config)
        {
            ProductConfigurationProperties productConfigurationInfo = ProductConfigurationService.Instance.GetProductConfigProperties();
            string SalesChannel = string.Empty;
            
            // The checks run in priority order, so TTA wins over everything else. Next, an Amend
            // SKU gives Direct. A Retail channel or an onlineRegistration of 1 gives Retail, and
            // any other case gives Direct.
            if (productConfigurationInfo.isTTA)
                SalesChannel = "TTA";
            else if (isAmendSKU) //currently TTW Desktop supports AMED SKUS only from direct Channel
                SalesChannel = Channels.Direct.ToString();
            else if (productConfigurationInfo.salesChannel.Equals(Channels.Retail.ToString()) || productConfigurationInfo.onlineRegistration == 1)
                SalesChannel = Channels.Retail.ToString();
            else
                SalesChannel = Channels.Direct.ToString();

            return SalesChannel;

        }

        private string GetProductSKU(bool isFinal)
        {
            string sku = string.Empty;
            // If the field value is empty, or no tax return is active, the result is an empty SKU.
            string productSku = GetFormFieldValue(isFinal ? FORM_FIELD_FINAL_SKU : FORM_FIELD_INITIAL_SKU);
            if (!String.IsNullOrEmpty(productSku))
            {
                // The form value must be the name of an EditionNames member, or Enum.Parse throws.
                // Inside Submit, that exception is caught and the post is skipped.
                sku = Enum.Parse(typeof(VariantConst.EditionNames), productSku).ToString();
            }
            return sku;
        }

        private string GetNoOfFamilyMembers()
        {
            string count = string.Empty;
            return GetFormFieldValue(FORM_FIELD_FAMILY_MEMBERS);
        }

        private string GetFilingStatus()
        {
            string filingStatus = string.Empty;
            // The five filing-status fields are checked in the order FS1 to FS5, and the loop
            // index picks the label. For example, if FS2 is the first non-empty field, the result
            // is "MFJ".
            string[] FilingStagtusFields = FORM_FIELD_FILING_STATUS.Split('|');
            string filingStatusDefaultValue = string.Empty;

            for (int i = 0; i < FilingStagtusFields.Length; i++)
            {
                if (!string.IsNullOrEmpty(GetFormFieldValue(FilingStagtusFields[i])))
                {
                    switch (i)
                    {
                        case 0:
                            filingStatus = "Single";
                            break;
                        case 1:
                            filingStatus = "MFJ";
                            break;
                        case 2:
                            filingStatus = "MFS";
                            break;
                        case 3:
                            filingStatus = "HOH";
                            break;
                        case 4:
                            filingStatus = "Qualifying Widow(er)";
                            break;
                    }
                    // The loop stops at the first field that has any value, so later fields are
                    // ignored even if they are also set. If none are set, the result is an empty
                    // string.
                    break;
                }
            }

            return filingStatus;
        }

        private string GetRefundAmount()
        {
            string amount = string.Empty;
            // Balance due is checked first. Its value is used, with a minus sign in front, unless
            // it is empty or starts with "0.".
            string fieldValue = GetFormFieldValue(FORM_FIELD_BALANCEDUE);
            
            // For example, a balance due of "0.00" or "" falls back to the refund field, while
            // "250.00" becomes "-250.00".
            if (String.IsNullOrEmpty(fieldValue) || fieldValue.StartsWith("0."))
            {
                fieldValue = GetFormFieldValue(FORM_FIELD_REFUND);
            }
            else
            {
              fieldValue = "-" + fieldValue;
            }
            // When both fields are empty, the amount becomes "0", so RefundAmount is never empty
            // when this method returns.
            if (!String.IsNullOrEmpty(fieldValue))
            {
                amount = fieldValue;
            }
            else
            {
                amount = "0";
            }

            return amount;
        }

        private string GetACAPenaltyAmount()
        {
            string amount = string.Empty;
            amount = GetFormFieldValue(FORM_FIELD_ACA_PENALTY);
            // A null result from the tax service becomes an empty string, so the serialized
            // attribute is never null.
            if (amount == null)
                amount = String.Empty;
            return amount;
        }
        
        private string GetFormFieldValue(string formField)
        {
            string fieldValue = string.Empty;            
            // A field such as "F8962.TOTEXCNT" splits into form "F8962" and field "TOTEXCNT", and
            // the value at index 0 is read.
            String[] formFormats = formField.Split('.');
            ITaxDataModelService taxService = Ioc.TryResolve<ITaxDataModelService>();
            // Without a registered tax service or an active return, every field reads as an empty
            // string, not null.
            if (taxService != null && taxService.ActiveTaxReturnProject != null )
                fieldValue = taxService.GetFormFieldValue(formFormats[0], formFormats[1], 0);
            return fieldValue;
        }

        private QualtricsSurveyResponse PrepareSurveyResponse(SurveyUserData surveyData)
        {
            // The object's property names become the JSON keys when it is serialized, so renaming
            // them changes the payload.
            QualtricsSurveyResponse surveyResponse = new QualtricsSurveyResponse()
            {
                eventName = "PostEFile",
                serviceName = "TurboTax Desktop",
                eventMetaData = GetEventMetaData(),
                customAttributes = GetCustomAttributes(surveyData),
                surveyResponse = GetSurveyResponse(surveyData)
        };

            return surveyResponse;
        }

        private CustomAttributes GetCustomAttributes(SurveyUserData surveyData)
        {
            // Most values are copied from surveyData. PrimaryIDDesc, Channel, RegionISOCode,
            // SurveyType and userLanguage are fixed values in every payload.
            CustomAttributes customAttribute = new CustomAttributes()
            {
                MachineID = surveyData.MachineID,
                SKU = surveyData.SKU,
                OS = surveyData.OS,
                SalesChannel = surveyData.Channel,
                ReleaseVersion = surveyData.ReleaseVersion,
                Product = surveyData.Product,
                Partner = surveyData.Partner,
                MediaType = surveyData.MediaType,
                TaxYear = surveyData.TaxYear,
                FilingStatus = surveyData.FilingStatus,
                Returns = surveyData.Returns,
                PrimaryID = surveyData.PrimaryID,
                PrimaryIDDesc = "participantid",
                Channel = "Desktop",
                RegionISOCode = "US",
                SurveyType = "PRS",
                userLanguage = "EN",
                RefundAmount = surveyData.RefundAmount,
                ACAPenaltyAmount = surveyData.ACAPenaltyAmount
            };

            return customAttribute;
        }

        private SurveyResponse GetSurveyResponse(SurveyUserData surveyData)
        {
            SurveyResponse response = new SurveyResponse();
            int surveyRating = 0;
            // A rating that cannot be parsed as an integer, including null, is sent as 0. For
            // example, "9" becomes 9, while "" becomes 0.
            if (int.TryParse(surveyData.SurveyRating, out surveyRating))
            { response.QID1310589446 = surveyRating; }
            else { response.QID1310589446 = 0; }
            // A null comment is sent as an empty string, so the text answer is always present in
            // the JSON.
            if (surveyData.SurveyComments == null)
            { response.QID1310589447_TEXT = string.Empty; }
            else { response.QID1310589447_TEXT = surveyData.SurveyComments; }

            return response;
        }

        private EventMetaData GetEventMetaData()
        {
            EventMetaData eventMetaData = new EventMetaData();
            Random random = new Random();
            // Next(10000, 100000) returns a value from 10000 to 99999, so each part always has
            // exactly five digits.
            var authIdRandom = random.Next(10000, 100000);//range is 5 digit
            var secondRandom = random.Next(10000, 100000);//range is 5 digit
            // The two parts are joined as text, so the authId always has ten digits. For example,
            // 12345 and 67890 give "1234567890".
            eventMetaData.authId = authIdRandom.ToString() + secondRandom.ToString();
            // The time is local time without an offset, formatted like "2000-01-31T14:05:09".
            eventMetaData.createdDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            return eventMetaData;
        }

        private string GetProductVersion()
        {
            string SurveyReleaseVersion = string.Empty;
            // The reported version comes from the assembly that called this method, not from a
            // version set in configuration.
            return Assembly.GetCallingAssembly().GetName().Version.ToString();
        }

        private string GetTaxReturnID()
        {
            string ID = string.Empty;
            ITaxDataModelService taxService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxService != null && taxService.ActiveTaxReturnProject != null)
                ID = taxService.ActiveTaxReturnProject.Id.Trim(new char[] { '{', '}' });
            return ID;
        }

        private string CreateJSONForSurveyResponse(QualtricsSurveyResponse prsSurveyResponse)
        {
            // Json.NET writes the property names as they are, except where a JsonProperty
            // attribute gives a different key, such as "Primary ID".
            return Newtonsoft.Json.JsonConvert.SerializeObject(prsSurveyResponse);
        }

    }
    #endregion
}
