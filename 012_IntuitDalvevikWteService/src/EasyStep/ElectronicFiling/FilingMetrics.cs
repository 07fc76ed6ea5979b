/*
 * Reads values from the active tax return and publishes analytics events through event mediators.
 * `StartCapturing` registers `FieldNotificationHandler` on the e-file box address that the
 * electronic filing interop reports, and `StopCapturing` removes that same registration. Each
 * notification publishes an `EFileStart` event unless the active return id and federal selection
 * match the last ones sent. `SendCustomerProfileMetrics` is static and gated by a configuration
 * flag. It builds a profile dictionary from the info worksheet, `FW2` copies and income fields,
 * then a dictionary of the schedules present, and publishes both. `SendEFilingMetrics` publishes
 * an `ElectronicallyFiled` event and then calls `PostAuditDefenseInfoMetrics`.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Analytics.TaxFiling;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System;
using System.Collections.Generic;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
	/// <summary>
	/// This class is used to send index metrics for the filings.
	/// </summary>
	public class FilingMetrics
	{
		/// <summary>
		/// Form and field identifiers passed to the tax data model lookups below.
		/// </summary>
		private const string FORMID_1040 = "F1040";
		private const string FORMID_FINFOWKS = "FINFOWKS";
		private const string FORMID_FW2 = "FW2";
		private const string FIELDID_1040_TOTAL_INCOME = "L22";
		private const string FIELDID_1040_ADJUSTED_GROSS_INCOME = "L33";
		private const string FIELDID_1040_TAXABLE_INCOME = "L39";
		private const string FORMID_1040A = "F1040A";
		private const string FIELDID_1040A_TOTAL_INCOME = "L15";
		private const string FIELDID_1040A_ADJUSTED_GROSS_INCOME = "L19";
		private const string FIELDID_1040A_TAXABLE_INCOME = "L25";
		private const string FORMID_1040EZ = "F1040EZ";
		private const string FIELDID_1040EZ_ADJUSTED_GROSS_INCOME = "L4";
		private const string FIELDID_1040EZ_TAXABLE_INCOME = "L6";
		private const string FIELDID_APPLICANT_AGE = "TPAGE";
		private const string FIELDID_APPLICANT_RSTA = "RSTA";
		private const string FIELDID_APPLICANT_RESDATE = "RESDATE";
		private const string FIELDID_APPLICANT_WHERE = "WHERE";
		private const string FIELDID_APPLICANT_TSSN = "TSSN";
		private const string FIELDID_APPLICANT_SPOUSE_AGE = "SPAGE";
		private const string FIELDID_APPLICANT_SPOUSE_SRSTA = "SRSTA";
		private const string FIELDID_APPLICANT_SPOUSE_SRESDATE = "SRESDATE";
		private const string FIELDID_APPLICANT_SPOUSE_SWHERE = "SWHERE";
		private const string FIELDID_APPLICANT_SPOUSE_SSSN = "SSSN";
		private const string FIELDID_APPLICANT_FILINGSTATUS = "FS";
        private const string FORMID_FEFHDSUM = "FEFHDSUM";
        private const string FEFHDSUM_FEFHDSUM_ACTTIME = "ACTTIME";
        private const string FEFHDSUM_FEFHDSUM_PREPTIME = "PREPTIME";
        private const string FORMID_1040NR = "F1040";
		private const string FIELDID_INTEREST_INCOME = "L8A";
		private const string FIELDID_DIVIDEND_INCOME = "L9";
		private const string FIELDID_REFUNDS = "L66";
		private const string FIELDID_ALIMONY = "L11";
		private const string FIELDID_BUSINESS_INCOME = "L12";
		private const string FIELDID_CAPITAL_GAIN = "L13";
		private const string FIELDID_OTHER_GAIN = "L14";
		private const string FIELDID_IRA = "L15B";
		private const string FIELDID_PENSIONS = "L16B";
		private const string FIELDID_SCHEDULE_E_INCOME = "L17";
		private const string FIELDID_FARM_INCOME = "L18";
		private const string FIELDID_UNEMPLOYMENT_COMPENSATION = "L19";
		private const string FIELDID_SOCIAL_SECURITY = "L20B";
		private const string FIELDID_OTHER_INCOME = "L21";
		private const string FORMID_FSCHB = "FSCHB";
		private const string FORMID_FSCHC = "FSCHC";
		private const string FORMID_FSCHD = "FSCHD";
		private const string FORMID_FSCHE1WS = "FSCHE1WS";
        private const string FORMID_FSCHE = "FSCHE1";
		private const string FORMID_FSCHJ = "FSCHJ";
		private const string FORMID_F1099I = "F1099I";
		private const string FORMID_F1099D = "F1099D";
		private const string FORMID_FSCHA = "FSCHA";
		private const string FORMID_FSCHA19 = "FSCHA19";
		private const string FORMID_FSCHA1 = "FSCHA1";
		private const string FORMID_FWDEPINF = "FWDEPINF";
		private const string FORMID_FSCHR = "FSCHR";
		private const string FORMID_FSCHH = "FSCHH";
		private const string FORMID_FSCHEIC = "FSCHEIC";
		private const string FORMID_FNAVINC = "FNAVINC";
		private const string FORMID_FSCHF = "FSCHF";
		private const string FORMID_FEXPL12 = "FEXPL12";
		private const string FORMID_FEXPL14 = "FEXPL14";
		private const string FORMID_FEXPL15 = "FEXPL15";
		private const string FORMID_FEXPL16 = "FEXPL16";
		private const string FORMID_FSCHHS = "FSCHHS";
		private const string FORMID_FSCHHT = "FSCHHT";
		private const string FORMID_FSCHJ04 = "FSCHJ04";
		private const string FORMID_FSCHJ05 = "FSCHJ05";
		private const string FORMID_FSCHJ06 = "FSCHJ06";
		private const string FORMID_FSCHJNOL = "FSCHJNOL";
		private const string FORMID_FSCHJCVT = "FSCHJCVT";
		private const string FORMID_FK1EW = "FK1EW";
		private const string FORMID_FSHSEST = "FSHSEST";
		private const string FORMID_FSEADJ = "FSEADJ ";
		/// <summary>
		/// Together with `cachedEFileSelection`, holds the return id and federal selection of the
		/// last published `EFileStart`. Both are updated only when an event is about to be sent.
		/// </summary>
		private string cachedTaxReturnId = String.Empty;
		private bool cachedEFileSelection = false;

        /// <summary>
		/// CanSendIncomeMetrics
		/// </summary>
        internal static bool CanSendIncomeMetrics
        {
            get
            {
                // Read from the configuration with false passed as the default, so customer
                // profile metrics stay off unless the key is set true.
                string key = "Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling.FilingMetrics.CanSendIncomeMetrics";
                return ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(key, false);
            }
        }
		/// <summary>
		/// Numbered consecutively from 1, so `Married_Filing_Jointly` is 2, the same position
		/// `IsFilingJointly` tests for.
		/// </summary>
		private enum ApplicantFilingStatus
		{
			Single = 1,
			Married_Filing_Jointly,
			Married_Filing_Separately,
			Head_Of_Household,
			Qualifying_Widow
		}

		public FilingMetrics() {}

		/// <summary>
		/// Starts the capturing.
		/// </summary>
		public void StartCapturing()
		{
			// `GetEFBoxAddr` yields null when the electronic filing interop cannot be resolved,
			// and registration is skipped for a null or empty address.
			IFieldChangeNotifications notificationHandler = Ioc.TryResolve<IFieldChangeNotifications>();
			FormFieldAddress eFileInfo = GetEFBoxAddr();
			if (eFileInfo != null && !eFileInfo.IsEmpty())
			{
				// The handler is passed as a method group on this instance. `StopCapturing`
				// creates an equal delegate (same target and method), so the later removal can
				// match this registration.
				notificationHandler.AddNotification(eFileInfo.FormId, eFileInfo.FieldId, eFileInfo.ElementIndex, FieldNotificationHandler);
			}
		}

		/// <summary>
		/// Stops the capturing.
		/// </summary>
		public void StopCapturing()
		{
			IFieldChangeNotifications notificationHandler = Ioc.TryResolve<IFieldChangeNotifications>();
			FormFieldAddress eFileInfo = GetEFBoxAddr();
			if (eFileInfo != null && !eFileInfo.IsEmpty())
			{
				// Must run on the same instance that called `StartCapturing`, because delegate
				// equality includes the target object.
				notificationHandler.RemoveNotification(eFileInfo.FormId, eFileInfo.FieldId, eFileInfo.ElementIndex, FieldNotificationHandler);
			}
		}

        /// <summary>
        /// The address arguments are ignored. The handler rereads the current federal selection and
        /// active return from the services.
        /// </summary>
        private void FieldNotificationHandler(string formId, string fieldId, int elementIndex)
		{
			// Extract the EF-related data from the scenario...
			IElectronicFilingInterop ef = Ioc.TryResolve<IElectronicFilingInterop>();
			ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
			// If either service is missing, nothing is cached and nothing is sent.
			if (ef != null && taxDataModelService != null)
			{
				// if this is propagating from checkbox to checkbox...
				if ((taxDataModelService.ActiveTaxReturnProject.Id == cachedTaxReturnId) && (ef.IsFederalSelectedForEFDontActivate == cachedEFileSelection))
				{
					Logger.Instance().Debug("FilingMetrics :: Duplicate event prevented from being sent to Metrics Service. TaxReturnId = "
						+ taxDataModelService.ActiveTaxReturnProject.Id);
					return;
				}

				// cache it...
				cachedTaxReturnId = taxDataModelService.ActiveTaxReturnProject.Id;
				cachedEFileSelection = ef.IsFederalSelectedForEFDontActivate;
				
				// send index metrics using the Analytics Event
				SendFillingMetrics(ef);
			}
		}

		private void SendFillingMetrics(IElectronicFilingInterop efInterop)
		{
			var efMetric = new EFileStart();
			efMetric.FederalEFileSelected = efInterop.IsFederalSelectedForEFDontActivate ? "True" : "False";
			efMetric.FederalPrintToFileSelected = efInterop.IsFederalSelectedForEFDontActivate ? "True" : "False";
			// Published on the kernel event mediator as an improved metrics event; booleans are
			// sent as the strings "True" and "False".
			Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(efMetric));
		}

		private FormFieldAddress GetEFBoxAddr()
		{
			// Returns null when the interop is unresolved; callers check for both null and
			// `IsEmpty`.
			FormFieldAddress efBoxAddr = null;
			IElectronicFilingInterop ef = Ioc.TryResolve<IElectronicFilingInterop>();
			if (ef != null) efBoxAddr = ef.GetEFBoxAddress();
			return efBoxAddr;
		}

		public static void SendCustomerProfileMetrics(Dictionary<string, string> extraMetrics)
		{
			// Any exception is logged and swallowed. The profile event may already be out when a
			// later step fails, leaving the schedules event unsent.
			try
			{
				if (FilingMetrics.CanSendIncomeMetrics)
				{
					ITaxDataModelService taxSvc = Ioc.TryResolve<ITaxDataModelService>();
					// Without the tax data model service, neither event is published.
					if (taxSvc != null)
					{
						// CP metrics -> Extract form Age, State, Residency, Wages
						ushort age = 0;
						string state = string.Empty;
						DateTime residenceStateDate = DateTime.MinValue;
						string residenceState = string.Empty;
						double wages = 0;
						// Unparsable or absent fields leave the defaults: age 0, empty strings,
						// `DateTime.MinValue` and 0 wages.
						GetFinFowksFormFieldsValue(taxSvc, FIELDID_APPLICANT_AGE, FIELDID_APPLICANT_RSTA, FIELDID_APPLICANT_WHERE, FIELDID_APPLICANT_RESDATE, FIELDID_APPLICANT_TSSN, out age, out state, out residenceState, out residenceStateDate, out wages);
						bool isFilingJointly = IsFilingJointly(taxSvc);

						Dictionary<string, string> dictionary = new Dictionary<string, string>();
						dictionary["FillingJointly"] = isFilingJointly ? "True" : "False";
						dictionary["ApplicantAge"] = age.ToString();
						dictionary["ApplicantState"] = state;
						dictionary["ApplicantWages"] = wages.ToString();
						dictionary["ApplicantPreviousState"] = residenceState;
						// `DateTime.MinValue` marks an unparsed date and becomes an empty string;
						// real dates use the current culture's short format.
						dictionary["ApplicantPreviousResidentDate"] = (residenceStateDate != DateTime.MinValue) ? residenceStateDate.ToShortDateString() : "";
                        // Extra metrics are added only under keys not already set, so the
                        // applicant keys above win. Spouse and income keys are assigned later with
                        // the indexer, so extra values under those keys are overwritten. A null
                        // `extraMetrics` throws here and ends in the catch block with nothing
                        // published.
                        foreach (KeyValuePair<string, string> kvpExtraMetrics in extraMetrics)
                        {
                            if (!dictionary.ContainsKey(kvpExtraMetrics.Key))
                            {
                                dictionary[kvpExtraMetrics.Key] = kvpExtraMetrics.Value;
                            }
                        }

						// Spouse keys appear only for a joint return; otherwise they are absent
						// rather than empty.
						if (isFilingJointly)
						{
							// Extract spouse form Age, State, Residency, Wages
							ushort spouseAge = 0;
							string spouseState = string.Empty;
							DateTime spouseResidenceStateDate = DateTime.MinValue;
							string spouseResidenceState = string.Empty;
							double spouseWages = 0;
							GetFinFowksFormFieldsValue(taxSvc, FIELDID_APPLICANT_SPOUSE_AGE, FIELDID_APPLICANT_SPOUSE_SRSTA, FIELDID_APPLICANT_SPOUSE_SWHERE, FIELDID_APPLICANT_SPOUSE_SRESDATE, FIELDID_APPLICANT_SPOUSE_SSSN, out spouseAge, out spouseState, out spouseResidenceState, out spouseResidenceStateDate, out spouseWages);

							dictionary["SpouseAge"] = spouseAge.ToString();
							dictionary["SpouseState"] = spouseState;
							dictionary["SpouseWages"] = spouseWages.ToString();
							dictionary["SpousePreviousState"] = spouseResidenceState;
							dictionary["SpousePreviousResidentDate"] = (spouseResidenceStateDate != DateTime.MinValue) ? spouseResidenceStateDate.ToShortDateString() : "";
						}

						// Every income key is always written, with "0" when the form field is
						// empty or unparsable, so keys for all three form families appear in each
						// event.
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040TotalIncome", FORMID_1040, FIELDID_1040_TOTAL_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040AdjustedGrossIncome", FORMID_1040, FIELDID_1040_ADJUSTED_GROSS_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040TaxableIncome", FORMID_1040, FIELDID_1040_TAXABLE_INCOME, 0);

						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040ATotalIncome", FORMID_1040A, FIELDID_1040A_TOTAL_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040AAdjustedGrossIncome", FORMID_1040A, FIELDID_1040A_ADJUSTED_GROSS_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040ATaxableIncome", FORMID_1040A, FIELDID_1040A_TAXABLE_INCOME, 0);

						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040EZAdjustedGrossIncome", FORMID_1040EZ, FIELDID_1040EZ_ADJUSTED_GROSS_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "F1040EZTaxableIncome", FORMID_1040EZ, FIELDID_1040EZ_TAXABLE_INCOME, 0);

						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FInterestIncome", FORMID_1040, FIELDID_INTEREST_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FDividentIncome", FORMID_1040, FIELDID_DIVIDEND_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FRefunds", FORMID_1040, FIELDID_REFUNDS, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FAlimony", FORMID_1040, FIELDID_ALIMONY, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FBusinessIncome", FORMID_1040, FIELDID_BUSINESS_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FCapitalGain", FORMID_1040, FIELDID_CAPITAL_GAIN, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FOtherGain", FORMID_1040, FIELDID_OTHER_GAIN, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FTaxableIRA", FORMID_1040, FIELDID_IRA, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FTaxablePensions", FORMID_1040, FIELDID_PENSIONS, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FScheduleEIncome", FORMID_1040, FIELDID_SCHEDULE_E_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FFarmIncome", FORMID_1040, FIELDID_FARM_INCOME, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FUnemploymentCompensation", FORMID_1040, FIELDID_UNEMPLOYMENT_COMPENSATION, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FSocialSecurity", FORMID_1040, FIELDID_SOCIAL_SECURITY, 0);
						SetIncomeDetailsForMetrics(taxSvc, dictionary, "FOtherIncome", FORMID_1040, FIELDID_OTHER_INCOME, 0);

                        // Published on the use-case mediator under the name "CustomerProfile".
                        UseCase.UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("CustomerProfile", dictionary));

						// --- START: Schedules ---
						Dictionary<string, string> schDictionary = new Dictionary<string, string>();
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule 1, Interest", FORMID_F1099I);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule 2", FORMID_FWDEPINF);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule 1, Dividend", FORMID_F1099D);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule A", FORMID_FSCHA);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule A", FORMID_FSCHA19);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule A", FORMID_FSCHA1);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule B", FORMID_FSCHB);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule C", FORMID_FSCHC);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule D", FORMID_FSCHD);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule E", FORMID_FSCHE);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule E", FORMID_FSCHE1WS);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule EIC", FORMID_FSCHEIC);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule F", FORMID_FSCHF);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule F", FORMID_FEXPL12);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule F", FORMID_FEXPL14);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule F", FORMID_FEXPL15);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule F", FORMID_FEXPL16);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule H", FORMID_FSCHH);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule H", FORMID_FSCHHS);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule H", FORMID_FSCHHT);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule J", FORMID_FSCHJ);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule J", FORMID_FSCHJ04);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule J", FORMID_FSCHJ05);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule J", FORMID_FSCHJ06);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule J", FORMID_FSCHJNOL);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule J", FORMID_FSCHJCVT);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule K-1", FORMID_FNAVINC);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule K-1", FORMID_FK1EW);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule R", FORMID_FSCHR);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule SE", FORMID_FSHSEST);
						SetScheduleDetailsForMetrics(taxSvc, schDictionary, "Schedule SE", FORMID_FSEADJ);
						// Published on the same mediator as the profile, under the name
						// "Schedules".
						UseCase.UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("Schedules", schDictionary));
						// --- END: Schedules ---
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Instance().Error("FilingMetrics.SendCustomerProfileMetrics: Exception raised", ex);
			}
		}

		private static void SetIncomeDetailsForMetrics(ITaxDataModelService tdms, Dictionary<string, string> dictionary, string key, string formId, string fieldId, int elementNumber)
		{
			// A failed parse leaves `temp` at 0; for example "1234.5" becomes 1234.5 and is
			// written back with the current culture's formatting.
			string value = tdms.GetFormFieldValue(formId, fieldId, elementNumber);
			double temp;
			double.TryParse(value, out temp);
			dictionary[key] = temp.ToString();
		}

		private static void SetScheduleDetailsForMetrics(ITaxDataModelService tdms, Dictionary<string, string> schDictionary, string key, string formId)
		{
			// Only adds "Yes" entries; a missing form never writes a negative value or removes an
			// existing key.
			if (tdms.GetNumOfFormCopies(formId) > 0)
			{
				schDictionary[key] = "Yes";
			}
		}

		/// <summary>
		/// Reads FS1 through FS5 in order and stops at the first non-empty value. It returns true
		/// only when that first value is FS2. Example: FS1 empty and FS2 set gives i = 2, so true.
		/// FS1 set gives i = 1, so false. All five empty ends with i = 5, so false.
		/// </summary>
		private static bool IsFilingJointly(ITaxDataModelService tdms)
		{
			string fs = String.Empty;
			int i = 0;
			while (String.IsNullOrEmpty(fs) && i < 5)
			{
				// Check FS1 to FS5, return when found.
				i++;
				// The field id is built by appending the counter, for example "FS3".
				fs = tdms.GetFormFieldValue(FORMID_1040, FIELDID_APPLICANT_FILINGSTATUS + i, 0);
			}
			return (i == 2);
		}

		private static double GetGrossIncome(ITaxDataModelService tdms, string ssn)
		{
			// Sums `WAGES` over every `FW2` copy whose `D` field equals `ssn` exactly. Copies are
			// indexed 1 through the copy count. Example: two matching copies with "1000" and
			// "2500" give 3500. Unparsable wages add 0, and a null `ssn` gives 0.
			double grossIncome = 0;
			int numOfCopies = tdms.GetNumOfFormCopies(FORMID_FW2);
			for (int i = 1; i <= numOfCopies; ++i)
			{
				// D--EMPLOYEE SSN field
				string currentSSN = tdms.GetFormFieldValue(FORMID_FW2, "D", 0, i);
				if (currentSSN != null && ssn != null && currentSSN.Equals(ssn))
				{
					// WAGES
					double currentWages = 0;
					double.TryParse(tdms.GetFormFieldValue(FORMID_FW2, "WAGES", 0, i), out currentWages);
					grossIncome += currentWages;
				}
			}
			return grossIncome;
		}

		private static void GetFinFowksFormFieldsValue(ITaxDataModelService tdms, string ageFieldId, string stateFieldId, string residenceStateFieldId, string residenceStateDateFiledId, string ssnFieldId, out ushort age, out string state, out string residenceState, out DateTime residenceStateDate, out double wages)
		{
			// Every out parameter is given its default first, so callers get 0, empty or
			// `MinValue` when `tdms` is null or a field does not parse.
			age = 0;
			state = residenceState = String.Empty;
			residenceStateDate = DateTime.MinValue;
			wages = 0;
			if (tdms != null)
			{
				// TPAGE
				ushort.TryParse(tdms.GetFormFieldValue(FORMID_FINFOWKS, ageFieldId, 0), out age);
				// RSTA
				state = tdms.GetFormFieldValue(FORMID_FINFOWKS, stateFieldId, 0);
				// RESDATE
				if (DateTime.TryParse(tdms.GetFormFieldValue(FORMID_FINFOWKS, residenceStateDateFiledId, 0), out residenceStateDate))
				{
					// The previous state is read only when the residence date parses; a failed
					// `DateTime.TryParse` also leaves the date at `MinValue`.
					residenceState = tdms.GetFormFieldValue(FORMID_FINFOWKS, residenceStateFieldId, 0);
				}
				// TSSN
				wages = GetGrossIncome(tdms, tdms.GetFormFieldValue(FORMID_FINFOWKS, ssnFieldId, 0));
			}
		}

		public static void SendEFilingMetrics()
		{
			// The event is published at the end even when neither service resolves; properties
			// that are never assigned are left unset.
			ElectronicallyFiled extndedMetrics = new ElectronicallyFiled();
			ushort eFiledAge = 0;
			int activeTime = 0;
			int prepTime = 0;
			ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
			if (taxDataModelService != null && taxDataModelService.ActiveTaxReturnProject != null)
			{
				// `TryParse` failures leave age, active time and prep time at 0, which are sent as
				// "0".
				ushort.TryParse(taxDataModelService.GetFormFieldValue(FORMID_FINFOWKS, FIELDID_APPLICANT_AGE, 0), out eFiledAge);
				extndedMetrics.eFiledAge = eFiledAge.ToString();
				int.TryParse(taxDataModelService.GetFormFieldValue(FORMID_FEFHDSUM, FEFHDSUM_FEFHDSUM_ACTTIME, 0), out activeTime);
                extndedMetrics.ActiveTime = activeTime.ToString();
				int.TryParse(taxDataModelService.GetFormFieldValue(FORMID_FEFHDSUM, FEFHDSUM_FEFHDSUM_PREPTIME, 0), out prepTime);
                extndedMetrics.PrepTime = prepTime.ToString();
			}

			IElectronicFilingInterop ef = Ioc.TryResolve<IElectronicFilingInterop>();

			if (ef != null)
			{
				extndedMetrics.FilingChoice = ef.LatestFilingChoice.ToString();

				StringBuilder formSets = new StringBuilder();
				// The federal formset is added first, then each non-null selected state, each
				// followed by ";". Example: federal A with states B and C gives "A;B;C;".
				if (ef.IsFederalSelectedForEF && taxDataModelService != null)
				{
					formSets.Append(taxDataModelService.FederalFormsetId);
					formSets.Append(";");
				}

				if ((null != ef) && (null != ef.SelectedEFilingList))
				{
					foreach (StateInfo currState in ef.SelectedEFilingList)
					{
						if (null != currState)
						{
							formSets.Append(currState.FormsetId);
							formSets.Append(";");
						}
					}
				}

				// get the formset IDs
				if (formSets.Length > 0)
				{
					// `FormSets` is assigned only when at least one formset was appended.
					extndedMetrics.FormSets = formSets.ToString();
				}
			}

			// Published on the kernel event mediator whether or not the filing interop resolved.
			Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(extndedMetrics));

			// The audit defense event follows the filing event and is sent only when purchase
			// information exists.
			PostAuditDefenseInfoMetrics();
		}

        /// <summary>
        /// Publish Audit metrics info if available
        /// </summary>
        public static void PostAuditDefenseInfoMetrics()
        {
            // See if a subscriptoin exists due to a purchase
            var auditDefenseInfo = Entitlement.Entitlement.AuditDefense.GetPurchaseInfo();
            if (auditDefenseInfo != null)
            {
                var event_name = "AuditDefense";
                var properties = new Dictionary<string, string>();
                properties["PurchasedFrom"] = auditDefenseInfo.PurchasedFrom;
                properties["PaymentMethod"] = auditDefenseInfo.PaymentMethod;

                // The audit defense event carries only the purchase source and payment method.
                Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(event_name, properties));
            }
        }
	}
}
