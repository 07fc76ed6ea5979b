/*
 * Gathers static handlers that the EasyStep interview calls by name. Some answer yes/no questions
 * about the current return, the product or the update state. Others cause side effects such as
 * marking a step done, showing alerts and filling form fields. Most query handlers take three
 * string parameters, resolve a service through Ioc.TryResolve, and return a fixed answer when the
 * service is missing instead of throwing. The three-parameter handlers mostly return
 * EasyStepResult constants, while many parameterless overloads return "true" or an empty string.
 * Form set checks go through GetFedFormsetId and substring tests, and the TTLive and discount
 * handlers read or write fields on form EFINTRV through the tax data model service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using static Intuit.Dalvevik.Wte.Kernel.ServiceCommands;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.MachineIdentification;
using Constant = Intuit.Dalvevik.Wte.Service.Entitlement.Constant;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep
{
    /// <summary>
    /// Easy step actions contains target methods that get called from EasyStep
    /// expression, validation tables, cross validations, etc.
    /// </summary>
    public static class EasyStepActions
    {
        /// <summary>
        /// The form id and the field ids below name the fields that the TTLive and discount
        /// handlers read and write; each write in this class targets field index 0.
        /// </summary>
        private const string FORMID_EFINTRV = "EFINTRV";
        private const string FIELDID_TTLIVE = "LC1";
        /// <summary>
        /// The TTLive field counts as purchased only when it holds exactly this value; any other
        /// value, including null or empty, counts as not purchased.
        /// </summary>
        private const string MARK_TTLIVE_PURCHASED = "X";
        private const string FIELDID_CLUBCYES = "CLUBCYES";
        private const string FIELDID_CLUBCNO = "CLUBCNO";
        private const string FIELDID_CLUBCAMT = "CLUBCAMT";
        private const string FIELDID_CLUBACTV = "CLUBACTV";
        private const string LOGGER_TAG = "EasyStepActions";
        private const string FIELDID_ADFEETAD = "ADFEETAD";
        private const string FIELDID_ADTADY = "ADTADY";
        private const string FIELDID_ADTADN = "ADTADN";
        private const string FIELDID_ADTADON = "ADTADON";
        private const string FIELDID_ADSELTAD = "ADSELTAD";
        /// <summary>
        /// Configuration key in the WNTA section; when it is false or absent, the TTLive sub-tab
        /// checks answer FALSE whatever the entitlement says.
        /// </summary>
        public const string IsTTLiveSupportedKey = "Intuit.Dalvevik.Wte.Service.EasyStep.TTLive.IsTTLiveSupported";
        /// <summary>
        /// This class only reads the flag, in ShouldDisplayTTLivePurchaseTransitionScreen; because
        /// it is static, once something sets it true that screen stays hidden for the rest of the
        /// process.
        /// </summary>
        public static bool IsTTLivePrePurchaseTransitionScreenShownOnce { get; set; }        

        [SuppressMessage("ReSharper", "UnusedParameter.Global")]
        public static string ExitApplication(string param1, string param2, string param3)
        {
            // Publishes the exit command with no sender and returns UNKNOWN in every case; the
            // three parameters are ignored.
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.ExitApplication", null, new ExitApplicationEventArgs());
            return EasyStepResult.UNKNOWN;
        }

        public static bool ForceEFStatusCheck { get; set; }

        /// <summary>
        /// Cached activation machine id, filled lazily by getActivationMachineID or explicitly by
        /// setActivationMachineID.
        /// </summary>
        private static string ActivationMachineId { get; set; }

        /// <summary>
        /// Is this a business experience -- a federal first501 forms set.
        /// </summary>
        /// <returns></returns>
        public static string IsBusinessFormSet(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            string fedFormsetId = GetFedFormsetId();
            if (!string.IsNullOrEmpty(fedFormsetId))
            {
                // These are substring tests, so an id containing US1120S also matches here through
                // US1120, as does any id containing US1065 or US1041.
                if (fedFormsetId.Contains("US1065") || fedFormsetId.Contains("US1120") || fedFormsetId.Contains("US1041"))
                    result = EasyStepResult.TRUE;
            }
            return result;
        }

        /// <summary>
        /// Adapts the three-parameter result to the validation-expression convention:
        /// EasyStepResult.TRUE becomes "true" and every other result becomes an empty string.
        /// </summary>
        public static string IsBusinessFormSet()
        {
            const string TrueExpression = "true";

            string result = EasyStepActions.IsBusinessFormSet("", "", "");
            if (!result.Equals(EasyStepResult.TRUE))
                return "";
            return TrueExpression;
        }

        /// <summary>
        /// Returns True if the current experience is a Dependent Person (FDPER). Note, in the latest 
        /// edition of the HBUS experience there a 1040 experience (doesn't have the Biz Filers) that 
        /// uses the FDPER. So one would have to check the IsProPlusProduct and IsBizPartFiler(), 
        /// although the latter would not indicate a Biz Filer (an Empl) being filed, as the BFR.
        /// 
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        ///
        [SuppressMessage("ReSharper", "UnusedParameter.Global")]
        public static string Is1040(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            string fedFormsetId = GetFedFormsetId();
            // Any form set id containing US1040 counts, wherever it appears in the id; a missing
            // data model gives an empty id and so FALSE.
            if (!string.IsNullOrEmpty(fedFormsetId) && fedFormsetId.Contains("US1040"))
                result = EasyStepResult.TRUE;
            return result;
        }

        /// <summary>
        /// Unlike the sibling parameterless overloads, this one passes the EasyStepResult constant
        /// through unchanged instead of mapping it to "true" or an empty string.
        /// </summary>
        public static string Is1040()
        {
            return EasyStepActions.Is1040("", "", "");
        }

        /// <summary>
        /// Is this an FDWPER experience -- a federal first?
        /// </summary>
        /// <returns></returns>
        public static string Is1099W2(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            string fedFormsetId = GetFedFormsetId();
            // Looks for the substring FDWPER anywhere in the form set id rather than a US form
            // number.
            if (!string.IsNullOrEmpty(fedFormsetId) && fedFormsetId.Contains("FDWPER"))
                result = EasyStepResult.TRUE;
            return result;
        }

        public static string Is1099W2()
        {
            string TrueExpression = "true";

            string result = EasyStepActions.Is1099W2("", "", "");
            if (!result.Equals(EasyStepResult.TRUE))
                return "";      // Validation expressions always evaluate to "" as false.  
            return TrueExpression;
        }

        /// <summary>
        /// Returns a plain bool and is used by Is1041; it is false when the data model service is
        /// missing or the id is empty.
        /// </summary>
        public static bool IsFiduciary()
        {
            string fedFormsetId = GetFedFormsetId();
            if (!string.IsNullOrEmpty(fedFormsetId) && fedFormsetId.Contains("US1041"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Is this a Fiduciary experience (US1041)?
        /// </summary>
        /// <returns></returns>
        public static string Is1041(string param1, string param2, string param3)
        {
            // Even the three-parameter form returns "true" or an empty string rather than
            // EasyStepResult constants.
            if (!IsFiduciary())
            {
                return "";
            }

            return "true";
        }

        public static string Is1041()
        {
            return EasyStepActions.Is1041("", "", "");
        }

        public static string SupportsK1(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            string fedFormsetId = GetFedFormsetId();
            if (!string.IsNullOrEmpty(fedFormsetId))
            {
                // Narrower than IsBusinessFormSet: an id with US1120 but no US1120S is not
                // matched, while US1065, US1120S and US1041 are.
                if (fedFormsetId.Contains("US1065") || fedFormsetId.Contains("US1120S") || fedFormsetId.Contains("US1041"))
                    result = EasyStepResult.TRUE;
            }
            return result;
        }

        /// <summary>
        /// Returns kEPRC_True if the experience's state is a 'Free State'. This call must be made after
        /// the state tax modules have been fetched & updated. This is avialale from Interview.OnStateTaxModulesFetched
        /// and is applied on the Select Your States screen.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        public static string IsFreeState(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
            // TRUE only when the entitlement service resolves and reports at least one available
            // free state; a count of 0 or a missing service gives FALSE.
            if (entitlementService != null && entitlementService.GetAvailableFreeStates() > 0)
                result = EasyStepResult.TRUE;
            return result;
        }


        public static string WNTAConfigValue(string param1, string param2, string param3)
        {
            //return result === True if the configuration element in the outline section exists
            // with the specified value.
            //Otherwise it returns false
            
            string result = EasyStepResult.FALSE;
            // param1 is the key looked up in the WNTA section; a missing key falls back to false,
            // so the result is FALSE.
            bool configValue = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(param1, false);

            if (configValue)
                result = EasyStepResult.TRUE;

            return result;
        }

        public static void MarkAsDone(string param1, string param2, string param3)
        {
            IEasyStepInterop easyStepInterop = Ioc.TryResolve<IEasyStepInterop>();
            if (easyStepInterop != null)
            {
                // The step location is built from param1 and param2, and param3 is ignored;
                // nothing happens when the interop service is not registered.
                EZStepLocation currentStep = new EZStepLocation(param1, param2);
                easyStepInterop.MarkItemAsDone(currentStep);
            }
        }

        public static string IsRegularProduct(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            // Exact, case-sensitive comparison with "Basic" in the product entitlement attributes;
            // a null or differently cased edition yields FALSE.
            string edition = ConfigManager.GetConfiguration(ConfigConst.ProductEntitlementAttributes).GetString("Edition");
            if ("Basic" == edition)
                result = EasyStepResult.TRUE;
            return result;
        }

        public static string ShouldDisplayTTLiveSubTab(string param1, string param2, string param3)
        {
            // Check if TT Live can be supported.
            bool ttLiveSubscribedFlag = false;
            IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
            if (entitlementService != null)
            {
                // Stays false when the entitlement service is missing, which leaves the decision
                // to the form-field check in ShouldDisplayTTLiveSubTabWithFeatureFlag.
                ttLiveSubscribedFlag = entitlementService.IsTTLiveEnabled();
            }

            return ShouldDisplayTTLiveSubTabWithFeatureFlag(ttLiveSubscribedFlag);
        }

        public static string ShouldDisplayTTLiveSubTabWithFeatureFlag(bool featureFlag)
        {
            // Decides in three stages: the WNTA support key gates everything, then an enabled
            // feature flag wins, and only otherwise is the purchase mark on the form read.
            // Example: supported, flag false and field "X" gives TRUE; supported, flag false and
            // field empty gives FALSE.
            if (!ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, IsTTLiveSupportedKey, false))
            {
                // TTLive is not supported for this variant... Display the 
                // regular screen.
                return EasyStepResult.FALSE;
            }
            // If the feature is enabled.
            else if (featureFlag)
            {
                return EasyStepResult.TRUE;
            }
             else
            {
                // It is a restricted zone, Restricted States Experience
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                // Without an active tax return project the field is not read, and the answer
                // defaults to FALSE.
                if (taxDataModelService != null && taxDataModelService.ActiveTaxReturnProject != null)
                {
                    string ttliveval = taxDataModelService.GetFormFieldValue(FORMID_EFINTRV,
                                                                             FIELDID_TTLIVE);
                    if (ttliveval == MARK_TTLIVE_PURCHASED)
                    {
                        return EasyStepResult.TRUE;
                    }
                    else
                    {
                        return EasyStepResult.FALSE;
                    }
                }
                // Technically this should not happen, return false by default.
                return EasyStepResult.FALSE;
            }
        }

        /// <summary>
        /// Computes the same answer as ShouldDisplayTTLiveSubTab, through the same entitlement
        /// lookup and the same feature-flag check.
        /// </summary>
        public static string ShouldDisplayTTLiveSubTabInReviewTab(string param1, string param2, string param3)
        {
            // Check if TT Live can be supported.
            bool ttLiveSubscribedFlag = false;
            IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
            if (entitlementService != null)
            {
                ttLiveSubscribedFlag = entitlementService.IsTTLiveEnabled();
            }
            return ShouldDisplayTTLiveSubTabWithFeatureFlag(ttLiveSubscribedFlag);
        }

        public static string ShouldDisplayTTLivePurchaseScreen(string param1, string param2, string param3)
        {
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null)
            {
                string ttliveval = taxDataModelService.GetFormFieldValue(FORMID_EFINTRV,
                                                                         FIELDID_TTLIVE);
                // TRUE whenever the field is not exactly "X", including null or empty. Unlike the
                // sub-tab check, no active project test is made first. A missing service gives
                // FALSE.
                if (ttliveval != MARK_TTLIVE_PURCHASED)
                {
                    return EasyStepResult.TRUE;
                }
            }
            return EasyStepResult.FALSE;
        }

        public static string ShouldDisplayTTLivePurchaseTransitionScreen(string param1, string param2, string param3)
        {
            // Reads only the static flag; the parameters are ignored.
            if (!IsTTLivePrePurchaseTransitionScreenShownOnce)
            {
                return EasyStepResult.TRUE;
            }
            return EasyStepResult.FALSE;
        }



        /// <summary>
        /// Sets the club member discount fields in Forms. This method should be called even when it is voucher basec flow.
        /// </summary>
        public static void SetVoucherDiscountInFormsFields()
        {
            try
            {
                // Configuration and both services are fetched before any field is written, so a
                // missing data model or entitlement service logs an error and leaves every field
                // untouched.
                IBaseConfiguration configuration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                ITaxDataModelService dataModel = Ioc.TryResolve<ITaxDataModelService>();
                if (dataModel == null)
                {                    
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Tax data model service is null.");
                    return;
                }

                IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
                if (entitlementService == null)
                {                    
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Entitlement service is null.");
                    return;
                }

                // Support for 'club' members
                //check if license code belongs to club member retailer
                if (entitlementService.IsClubMemberRetailer())
                {
                    // Set fields values - CLUBCYES -  CLUBCNO, CLUBAMT and CLUBACTV
                    if (!configuration.GetBoolean(Constant.IsClubMemberDiscountEnabled, false))
                    {                        
                        // Returning here exits the whole method, so the TTA audit defense fields
                        // further down are not written either.
                        LoggerUtil.CloudLoggingWarn(LOGGER_TAG, "Club member discount is disabled.");
                        return;
                    }
                    
                    // CLUBACTV is written before the voucher test, so it holds FieldValue1 on both
                    // voucher branches.
                    dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBACTV, 0, Constant.FieldValue1);

                    // Set CLUBCYES and CLUBCNO
                    // VOUCHER
                    if (entitlementService.IsVoucherValidForDiscount())
                    {
                        LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "Voucher code is valid for club member discount");
                        // CLUBCYES and CLUBCNO are written as an opposite pair: a valid voucher
                        // gives CLUBCYES FieldValue1 and CLUBCNO FieldValue0, and an invalid one
                        // gives the reverse.
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCYES, 0, Constant.FieldValue1);
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCNO, 0, Constant.FieldValue0);

                        // set club amt
                        string clubamt = configuration.GetString(Constant.DiscountedValues, string.Empty);
                        // The amount is the configured DiscountedValues string as stored; an unset
                        // key writes an empty string.
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCAMT, 0, clubamt);
                    }
                    else
                    {
                        LoggerUtil.CloudLoggingWarn(LOGGER_TAG, "Voucher code is invalid or used for club member discount");
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCNO, 0, Constant.FieldValue1);
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCYES, 0, Constant.FieldValue0);
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCAMT, 0, Constant.FieldValue0);
                    }
                }
                
                else
                {
                    LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "License code is not a club member retailer");
                    // The non-club path sets CLUBACTV, CLUBCYES and CLUBCAMT to FieldValue0 but
                    // does not write CLUBCNO, so that field keeps whatever value it already had.
                    dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBACTV, 0, Constant.FieldValue0);
                    dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCYES, 0, Constant.FieldValue0);
                    dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_CLUBCAMT, 0, Constant.FieldValue0);
                }

                // The TTA section runs after either club branch, unless the club discount switch
                // returned early.
                if (ProductConfigurationService.Instance.GetProductConfigProperties().isTTA)
                {
                    if (!configuration.GetBoolean(Constant.IsTTAADDiscountEnabled, false))
                    {
                        LoggerUtil.CloudLoggingWarn(LOGGER_TAG, "TTA Audit Defense discount is disabled.");
                        return;
                    }

                    // ADTADON is written before the voucher test, so it holds FieldValue1 on both
                    // branches; the voucher validity is queried again here rather than reused from
                    // the club section.
                    dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_ADTADON, 0, Constant.FieldValue1);
                    if (entitlementService.IsVoucherValidForDiscount())
                    {
                        LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "Voucher code is valid for TTA discount");
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_ADTADY, 0, Constant.FieldValue1);
                        // A valid voucher writes FieldValue0 as the audit defense fee; otherwise
                        // the fee is the single-item price that the entitlement service returns
                        // for an AuditDefenseItem.
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_ADFEETAD, 0, Constant.FieldValue0);
                    }
                    else
                    {
                        LoggerUtil.CloudLoggingWarn(LOGGER_TAG, "Vocuher code is invalid or used voucher for TTA discount");
                        dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_ADTADY, 0, Constant.FieldValue0);
                        AuditDefenseItem item = new AuditDefenseItem();
                        if (item != null && EntitlementService.Instance != null)
                        {
                            // The fee is written only when EntitlementService.Instance exists;
                            // otherwise ADFEETAD keeps its previous value while ADTADY is already
                            // set to FieldValue0.
                            string price = EntitlementService.Instance.GetSingleItemPrice(item);
                            dataModel.SetFormFieldValue(FORMID_EFINTRV, FIELDID_ADFEETAD, 0, price);
                        }                       
                    }
                }
            }
            catch (Exception ex)
            {             
                // An exception stops the remaining writes and is only logged, so fields written
                // before it keep their new values and the caller sees no failure.
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Exception occurred while setting club member discount fields. " + ex.Message);
            }
        }

        public static string IsAmendExperience(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            ITaxDataModelService dataModel = Ioc.TryResolve<ITaxDataModelService>();
            if (dataModel != null)
            {
                int amendExp = 0;
                // The client-specific AmendExperience value must parse as an integer above zero.
                // "1" or "2" gives TRUE, while "0", a negative number, empty text or non-numeric
                // text gives FALSE.
                if (Int32.TryParse(dataModel.NamedValue(FieldAddressType.ClientSpecific, "AmendExperience"), out amendExp) && amendExp > 0)
                {
                    result = EasyStepResult.TRUE;
                }
            }
           
            return result;
        }

        public static string GetPrimaryTaxPayerSSN()
        {
            string primarySSN = string.Empty;
            ITaxDataModelService dataModel = Ioc.TryResolve<ITaxDataModelService>();
            if (dataModel != null && dataModel.ActiveTaxReturnProject != null)
            {
                // Returns an empty string when the data model service or the active project is
                // missing; otherwise it returns the PSSN field of form FEFHDSUM as stored.
                primarySSN = dataModel.GetFormFieldValue("FEFHDSUM", "PSSN");
            }
            return primarySSN;
        }

        public static bool IsSmallBusiness
        {
            get
            {
                // Reads the ProductAttributes section, not ProductEntitlementAttributes as
                // IsRegularProduct does, and compares the edition exactly with "SmallBusiness".
                string result = ConfigManager.GetConfiguration(ConfigConst.ProductAttributes).GetString("Edition");
                return ("SmallBusiness" == result);
            }
        }

        public static string IsHomeAndBusiness()
        {
            return MatchEditon(VariantConst.EditionNames.HomeAndBusiness);
        }

        public static string IsPremier()
        {
            return MatchEditon(VariantConst.EditionNames.Premier);
        }

        public static string IsDeluxe()
        {
            return MatchEditon(VariantConst.EditionNames.Deluxe);
        }

        public static string IsBasic()
        {
            return MatchEditon(VariantConst.EditionNames.Basic);
        }

        public static string IsSmallBusinessSku()
        {
            return MatchEditon(VariantConst.EditionNames.SmallBusiness);
        }

        /// <summary>
        /// Shared by the edition checks above. It compares the entitlement service's
        /// EntitledEdition with the requested edition and returns "true" on a match, and an empty
        /// string otherwise, including when the service is missing.
        /// </summary>
        public static string MatchEditon(VariantConst.EditionNames edition)
        {
            string result = "";
            var entitlementService = Ioc.TryResolve<IEntitlementService>();

            if (entitlementService == null) return result;

            result = (entitlementService.EntitledEdition == edition) ? "true" : "";

            return result;
        }

        public static string EngineId
        {
            // Falls back to "WPERR" when the EngineId key is absent from the product entitlement
            // attributes.
            get
            {
                // via TopEntitlementAttributes.xml
                return ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes,
                        Intuit.Dalvevik.Wte.Service.Entitlement.Constant.EngineId, "WPERR");
            }
        }

        public static string EngineVersion
        {
            // GetCallingAssembly returns the assembly whose code invoked this getter, so the
            // reported version depends on the caller rather than on this class's own assembly.
            get
            {
                // via Assembly
                return System.Reflection.Assembly.GetCallingAssembly().GetName().Version.ToString();
            }
        }

        public static string CleanedEngineVersion
        {
            get
            {
                return Regex.Replace(System.Reflection.Assembly.GetCallingAssembly().GetName().Version.ToString(), @"[^A-Za-z0-9]", "");
            }
        }

        public static string MachineId
        {
            get
            {
                // Empty string when the entitlement service is not registered.
                string result = String.Empty;
                var entitlementService = Ioc.TryResolve<IEntitlementService>();
                if (entitlementService != null)
                    result = entitlementService.MachineId;
                return result;
            }
        }

        public static void ShowAlert(string message, int legacyError = 0)
        {
            // Publishes an OK alert with an exclamation icon that carries the legacy error code (0
            // by default). It then logs a fixed heading and the message as two separate error
            // entries.
            AlertEventArgs e = new AlertEventArgs(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            e.LegacyError = legacyError;
            ServiceMediator.CommandMediator.Publish(AlertPrompt, null, e);
            Logger.Instance().Error("Electronic Filing Status");
            Logger.Instance().Error(message);
        }

        public static void ShowAlert(string message, MessageBoxButtons buttons)
        {
            // Lets the caller choose the buttons; it sets no legacy error and logs only the
            // message.
            ServiceMediator.CommandMediator.Publish(AlertPrompt, null, new AlertEventArgs(message, buttons, MessageBoxIcon.Exclamation));
            Logger.Instance().Error(message);
        }

        /// <summary>
        /// TY2015 On June 8, 2015 the experience FormsId changed from TX1040/TX1041/... to ST0034TX1040/ST0034TX1041.
        /// Use GetPrimaryTaxForm when the primary tax form is needed.
        /// </summary>
        /// <returns></returns>
        public static string GetFedFormsetId()
        {
            string formSetId = "";
            ITaxDataModelService dataModel = Ioc.TryResolve<ITaxDataModelService>();

            // Empty string when no data model service is registered; otherwise whatever
            // FederalFormsetId holds, which the Is and Supports checks then test by substring.
            if (dataModel == null) return formSetId;

            formSetId = dataModel.FederalFormsetId;

            return formSetId;
        }

        /// <summary>
        /// TY2015 On June 8, 2015 the experience FormsId changed from TX1040/TX1041/... to ST0034TX1040/ST0034TX1041.
        /// Strip of the leading jurisdiction and year codes for the experience. Strip of trailing codes.
        /// Previously for the tax year 2014 the return value is TX1065. The value expected for downstream service 
        /// calls &  expression handlers is 1065.
        /// </summary>
        /// <returns></returns>
        public static string GetPrimaryTaxForm()
        {
            // Parses the current federal form set id; the result is empty whenever that id does
            // not fit the pattern in the overload below.
            return GetPrimaryTaxForm(GetFedFormsetId());
        }

        /// <summary>
        /// TY2015 On June 8, 2015 the experience FormsId changed from TX1040/TX1041/... to S0034TX1040/S0034TX1041.
        /// Strip of the leading jurisdiction and year codes for the experience. Strip of trailing codes.
        /// Previously for the tax year 2014 the return value is TX1065. The value expected for downstream service 
        /// calls &  expression handlers is 1065.
        /// </summary>  
        /// <param name="formSetId"></param>
        /// <returns></returns>
        public static string GetPrimaryTaxForm(string formSetId)
        {
            string primaryTaxForm = string.Empty;
            // Pattern: S, four digits, US, a four-digit form number captured in group 1, an
            // optional S in group 2, then any word characters. Example: S1234US1120SABC gives
            // 1120S, S1234US1040 gives 1040, and US1040 without the prefix gives an empty string.
            string regExp = @"^S\d{4}US(\d{4})(S?)\w*$";            
            // Regex.Match throws ArgumentNullException for a null input, so callers must pass a
            // non-null id.
            Match match = Regex.Match(formSetId, regExp);
            if (match.Success)
            {
                primaryTaxForm = match.Groups[1].Value + match.Groups[2].Value;
                Logger.Instance().Debug("Primary Tax Form: " + primaryTaxForm);
            }
            return primaryTaxForm;
        }

        public static string ShouldDisplayUpdatesDialog(string param1, string param2, string param3)
        {
            string result = EasyStepResult.FALSE;
            IDeliveryService ds = Ioc.TryResolve<IDeliveryService>();
            if (ds == null)
                return result;
            // Starts the update check and then reads IsUpdateAvailable straight away, so the
            // answer reflects the update state the delivery service holds at that moment; a
            // missing service gives FALSE.
            ds.CheckForUpdatesAsync();
            if (!ds.IsUpdateAvailable())
                return EasyStepResult.FALSE;

            return EasyStepResult.TRUE;
        }

        public static string IsUpdateToInstall()
        {
            // Defaults to "true" when the delivery service is missing; otherwise it returns "true"
            // or an empty string according to update availability.
            string result = "true";
            IDeliveryService ds = Ioc.TryResolve<IDeliveryService>();
            if (ds == null)
                return result;
            
            result = ds.IsUpdateAvailable() ? "true" : "";

            return result;
        }

        public static string IsCriticalUpdateToInstall()
        {
            // Uses the same default as IsUpdateToInstall but asks only about critical updates.
            string result = "true";
            IDeliveryService ds = Ioc.TryResolve<IDeliveryService>();
            if (ds == null)
                return result;
             
            result = ds.IsCriticalUpdatesAvailable() ? "true" : "";

            return result;
        }

        public static string ProductName()
        {
            // Selects the productname attribute anywhere under the ProductResources entry of the
            // WNTA configuration, returning an empty string when none is found.
            string xpath = @"//@productname";
            return ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.ProductResources", xpath, string.Empty);
        }

        public static string CheckUpdate(string param1, string param2, string param3)
        {
            string result = EasyStepResult.UNKNOWN;
            IDeliveryService ds = Ioc.TryResolve<IDeliveryService>();
            if (ds == null)
                return result;

            // Wraps the current process's main window handle as the owner window for the manual
            // update; the result is UNKNOWN whether or not an update ran.
            IWin32Window window = new Win32Window(Process.GetCurrentProcess().MainWindowHandle);

            ds.ManualUpdate(window);

            return result;
        }

        /// <summary>
        /// Mark current item as done & publish metrics that the User chose not to update.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        public static void ContinueWithoutUpdating(string param1, string param2, string param3)
        {
            // Marks the step first with the same parameters, then publishes a CheckOnUpdates
            // metrics event whose SkipUpdate property is the text "True" produced by
            // bool.ToString.
            MarkAsDone(param1, param2, param3);

            IDictionary<string, string> moreProps = new Dictionary<string, string>();
            moreProps["SkipUpdate"] = true.ToString();
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, 
                    new MetricsAggregatorEventArgs("CheckOnUpdates", moreProps));
        }

        public static string GoToLastHistoryItem(string param1, string param2, string param3)
        {
            IEasyStepInterop es = Ioc.TryResolve<IEasyStepInterop>(); 
            IInterview i = Ioc.TryResolve<IInterview>(); 

            // Jumping needs both services, a history and a current item. Each missing piece is
            // logged as an error and no jump happens. The result is UNKNOWN in every case.
            if (es != null && i != null)
            {
                IHistory history = es.History;
                if (history != null)
                {
                    HistoryItem currentHistory = history.CurrentHistory;
                    if (currentHistory != null)
                    {
                        // Jumps to the map, entry and form set stored on the current history item.
                        i.JumpToEasyStep(currentHistory.MapId, currentHistory.EntryId, currentHistory.FormsetId);
                    }
                    else
                    {
                        Logger.Instance().Error("GoToLastHistoryItem: Unusual condition. Last item in History is NULL.");
                    }
                }
                else
                {
                    Logger.Instance().Error("GoToLastHistoryItem: Unusual condition. History is NULL.");
                }
            }
            else
            {
                Logger.Instance().Error(string.Format("GoToLastHistoryItem: Unusual condition. IEasyStepInterop={0} IInterview={1}", es, i));   
            }
            return EasyStepResult.UNKNOWN;
        }

        /// <summary>
        /// Getter for Machine ID during activation
        /// </summary>
        /// <returns></returns>
        public static string getActivationMachineID()
        {
            // Fills the id from MachineIDUtility.MACHINE_ID when it is null, empty or whitespace,
            // logging the regeneration; later calls return the cached value.
            if (string.IsNullOrWhiteSpace(ActivationMachineId))
            {
                ActivationMachineId = MachineIDUtility.MACHINE_ID;
                LoggerUtil.CloudLoggingInfo("MachineIDGeneration", "MachineId not set during activation. regenerating MachineID :" + ActivationMachineId);
            }

            return ActivationMachineId;
        }

        /// <summary>
        /// Setter for Machine ID during activation
        /// </summary>
        /// <param name="machineID"></param>
        public static void setActivationMachineID(string machineID)
        {
            // Overwrites the cached id without checks; storing null or whitespace makes the next
            // getActivationMachineID call regenerate it.
            ActivationMachineId = machineID;   
        }
    }
}
