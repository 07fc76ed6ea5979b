/*
 * Static filter callbacks for the outline topic list. Each takes three strings and an
 * OutlineItemConfiguration and decides whether the topic is displayed, displayed with its
 * children, or removed with its children. Where param1 is used, it is read as a formset id, either
 * matched by substring or handed to state and entitlement lookups; param2 and param3 are only
 * forwarded to the two EasyStep checks. Several filters also read the Attributes.Amend flag from
 * the product entitlement configuration, resolve entitlement or electronic filing services, and
 * set the item's Description or ExpansionState as a side effect. The internal helpers at the end
 * are shared by the business and filing filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;


namespace Intuit.Dalvevik.Wte.Service.Outline
{
    public class TopicListFilterFunctions
    {
        #region Formset filters

        /// <summary>
        /// This is a substring test, so any formset id containing US1040PER passes, whatever
        /// surrounds it.
        /// </summary>
        public static TopicListFilterResults Is1040FormSet(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            if (!param1.Contains("US1040PER")) // tried with assessment.Contains("S2014US1040PER") and didn't work, maybe 1040 from another year will come in.
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            return TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults Is1040FormSetDisplayPrintFile(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // Unlike Is1040FormSet, param1 must equal this id exactly, and even then an amend
            // return removes the topic. S2023US1040PER with Amend false displays; with Amend true
            // it is removed; any other id is removed.
            string taxPackage = "S2023US1040PER";
            var is1040 = param1 == taxPackage ? 1 : 0;

            IBaseImmutableConfiguration myConfig = ((IBaseImmutableConfiguration)ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductEntitlementAttributes));
            // False is the fallback passed to GetBoolean, so a configuration without the attribute
            // counts as not amending.
            bool isAmend = myConfig.GetBoolean("Attributes.Amend", false);

            return is1040 != 1 || isAmend ? TopicListFilterResults.RemoveTopicAndChildren : TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults Is1099W2FormSet(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // Displays only formsets containing FDWPER; IsNot1099W2FormSet below is its exact
            // inverse.
            if (!param1.Contains("FDWPER"))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            return TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults ShouldShowTTLiveSubTaxForCurrentReturn(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // Only the exact string kEPRC_True keeps the topic, and any other return value removes
            // it.
            if (EasyStep.EasyStepActions.ShouldDisplayTTLiveSubTabInReviewTab(param1, param2, param3) != "kEPRC_True")
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            return TopicListFilterResults.DisplayTopic;
        }

		public static TopicListFilterResults IsAuditDefenseSupportedFormSet  (string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // The same kEPRC_True rule applies, with all three parameters forwarded.
            if (EasyStep.AuditDefense.AuditDefenseOffer.IsSupportedFormSet(param1, param2, param3) != "kEPRC_True")
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            return TopicListFilterResults.DisplayTopic;
        }
        public static TopicListFilterResults IsNot1099W2FormSet(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            if (param1.Contains("FDWPER"))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            return TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults IsCalcTestFormSet(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            if (!param1.Contains("FEDERAL"))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            return TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults Is1040AndNotBasic(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // Displays only when the entitlement service resolves, the edition is not Basic and
            // param1 contains US1040PER. A missing service removes the topic even for a 1040
            // formset.
            bool has1040 = param1.Contains("US1040PER");

            var entitlement = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if (entitlement == null)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            if (entitlement.EntitledEdition != Intuit.Dalvevik.Wte.Service.Entitlement.VariantConst.EditionNames.Basic && has1040)
            {
                return TopicListFilterResults.DisplayTopic;
            }

            return TopicListFilterResults.RemoveTopicAndChildren;
        }
        #endregion

        #region Assign StateName as the label.

        public static TopicListFilterResults AssignStateName(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // Keeps the topic only for a non-FDWPER formset with a resolved entitlement service
            // and a non-empty state display name. It then relabels the item and locks it unless
            // the state is entitled, returning DisplayTopicAndChildren either way.
            if (param1.Contains("FDWPER"))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            var entitlement = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if (entitlement == null)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            string stateName = string.Empty;

            stateName = StateDetails.CreateInstanceWithFormsetId(param1).DisplayName;

            if (string.IsNullOrEmpty(stateName))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            // The label is set before the entitlement check, so it changes even when the item ends
            // up Locked.
            item.Description = stateName;

            bool isEntitled = entitlement.IsStateEntitled(param1);

            item.ExpansionState = isEntitled ? ExpansionState.Active : ExpansionState.Locked;

            return TopicListFilterResults.DisplayTopicAndChildren;
        }

        #endregion

        #region Business Filter functions.

        /// <summary>
        /// lists formsets only for business and does not contain any state forms
        /// </summary>
        public static TopicListFilterResults IsBusinessWithNoState(string param1, string param2, string param3, OutlineItemConfiguration item)
        {
            // Requires the MiniBiz edition and no entitled installed state. Even then, FDWPER
            // formsets are removed.
            if (IsBusinessProduct() && !HasStatesInstalled())
            {
                if (Is1099W2FormSet(param1, string.Empty, string.Empty, item) == TopicListFilterResults.DisplayTopic)
                {
                    return TopicListFilterResults.RemoveTopicAndChildren;
                }

                return TopicListFilterResults.DisplayTopic;
            }
            return TopicListFilterResults.RemoveTopicAndChildren;
        }


        /// <summary>
        /// lists formsets only for personal and does not contain any state forms
        /// </summary>
        public static TopicListFilterResults IsPersonalWithNoState(string param1, string param2, string param3, OutlineItemConfiguration item)
        {
            if (Is1099W2FormSet(string.Empty, string.Empty, string.Empty, item) == TopicListFilterResults.DisplayTopic)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            // The topic shows only for a formset containing US1040PER when no entitled state is
            // installed.
            if (param1.Contains("US1040PER") && !HasStatesInstalled())
            {
                return TopicListFilterResults.DisplayTopic;
            }
            return TopicListFilterResults.RemoveTopicAndChildren;
        }
        #endregion Business Filter functions.

        #region Filing Filters

        public static TopicListFilterResults SupportStateInterview(string param1, string param2, string param3, OutlineItemConfiguration item)
        {
            // If StateSupportsInterview throws, the exception is caught and support stays empty,
            // which also removes the topic.
            string support = string.Empty;
            try
            {
                var stateInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
                if (stateInterop is null)
                {
                    return TopicListFilterResults.RemoveTopicAndChildren;
                }
                support = stateInterop.StateSupportsInterview();
            }
            catch (Exception ex)
            {
                var err = ex.Message;
            } 

            // Only the values 1 and 3 keep the topic and its children.
            if ((support != "1") && (support != "3"))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            return TopicListFilterResults.DisplayTopicAndChildren;
        }

        public static TopicListFilterResults SupportEF(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // The checks run in order: amend removes, a missing entitlement service removes, then
            // the item is made Active. Federal EF support gives DisplayTopic. Without it, a
            // business formset with an entitled state installed keeps the topic and its children,
            // locked unless OnlyStateEFSupported is true. For example, a US1065 formset with no
            // federal EF, one entitled state and OnlyStateEFSupported false returns
            // DisplayTopicAndChildren with the item Locked. Everything else is removed.
            bool isEnabled = false;

            IBaseImmutableConfiguration myConfig = ((IBaseImmutableConfiguration)ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductEntitlementAttributes));
            bool isAmend = myConfig.GetBoolean("Attributes.Amend", false);
            if (isAmend)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            var entitlement = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if(entitlement == null)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            // ExpansionState is set before the EF checks, so an item that is removed afterwards is
            // still left Active.
            item.ExpansionState = ExpansionState.Active;

            var efInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();

           
                isEnabled = efInterop.IsEFSupported();

                // If federal ef is not supported, determine if states ef are supported.
                if (!isEnabled)
                {
                    isEnabled = (IsBusinessFormset(param1) && HasStatesInstalled());
                    if (isEnabled)
                    {
                        isEnabled = efInterop.OnlyStateEFSupported;
                        item.ExpansionState = isEnabled ? ExpansionState.Active : ExpansionState.Locked;
                        return TopicListFilterResults.DisplayTopicAndChildren;
                    }
                }
            

            if (!isEnabled)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            return TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults SupportEFDiagnostics(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {

            // Unlike SupportEF, the topic is kept when either federal EF is supported or any
            // entitled state is installed. The formset is not checked, and ExpansionState is never
            // changed.
            IBaseImmutableConfiguration myConfig = ((IBaseImmutableConfiguration)ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductEntitlementAttributes));
            bool isAmend = myConfig.GetBoolean("Attributes.Amend", false);
            if (isAmend)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;

            }


            bool isEnabled;

            var efInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();

            isEnabled = efInterop.IsEFSupported();

            if (!(isEnabled || HasStatesInstalled()))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

           

            return TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults EFAlwaysHideTopic(string param1, string param2,
          string param3, OutlineItemConfiguration item)
        {
            // No conditions apply: the topic and its children are always kept but locked.
            item.ExpansionState = ExpansionState.Locked;
            return TopicListFilterResults.DisplayTopicAndChildren;
            
        }
        public static TopicListFilterResults EFHideTopic(string param1, string param2,
          string param3, OutlineItemConfiguration item)
        {
            // Locking comes first, so the item is Locked even when the amend check then removes
            // it.
            item.ExpansionState = ExpansionState.Locked;

            IBaseImmutableConfiguration myConfig = ((IBaseImmutableConfiguration)ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductEntitlementAttributes));
            bool isAmend = myConfig.GetBoolean("Attributes.Amend", false);

            if (isAmend)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            return TopicListFilterResults.DisplayTopicAndChildren;

        }

        public static TopicListFilterResults IsAmend(string param1, string param2,
            string param3, OutlineItemConfiguration item)
        {
            // Removes the topic for an amend return and keeps it with its children otherwise.
            IBaseImmutableConfiguration myConfig = ((IBaseImmutableConfiguration)ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductEntitlementAttributes));
            bool isAmend = myConfig.GetBoolean("Attributes.Amend", false);

            if (isAmend)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            return TopicListFilterResults.DisplayTopicAndChildren;
        }

        public static TopicListFilterResults SupportPrintAndFileEF(string param1, string param2,
           string param3, OutlineItemConfiguration item)
        {
            bool isEnabled = false;


            // There is no amend check here. A missing entitlement service removes the topic;
            // otherwise the item is made Active and the topic is displayed when federal EF is
            // supported or param1 is a business formset.
            var entitlement = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if (entitlement == null)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            item.ExpansionState = ExpansionState.Active;

            var efInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();

            isEnabled = efInterop.IsEFSupported();

            // If federal ef is not supported, determine if it is a business formset.
            if (!isEnabled)
            {
                isEnabled = IsBusinessFormset(param1);
            }


            if (!isEnabled)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            return TopicListFilterResults.DisplayTopic;
        }

        public static TopicListFilterResults TrialVersion(string param1, string param2,
           string param3, OutlineItemConfiguration item)
        {
      
           
            // Only checks that an entitlement service resolves. When it does, the item is made
            // Active and shown with its children.
            var entitlement = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if (entitlement == null)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            item.ExpansionState = ExpansionState.Active;

            return TopicListFilterResults.DisplayTopicAndChildren;
        }


        public static TopicListFilterResults DisplayFilingForRecords(string param1, string param2,
          string param3, OutlineItemConfiguration item)
        {


            var entitlement = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if (entitlement == null)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            // The item is made Active before the amend check, so an item removed for amending is
            // still left Active.
            item.ExpansionState = ExpansionState.Active;

            IBaseImmutableConfiguration myConfig = ((IBaseImmutableConfiguration)ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductEntitlementAttributes));
            bool isAmend = myConfig.GetBoolean("Attributes.Amend", false);
            
            if (isAmend)
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }

            return TopicListFilterResults.DisplayTopicAndChildren;
        }

        public static TopicListFilterResults SupportK1(string param1, string param2,
         string param3, OutlineItemConfiguration item)
        {
            // Displays for formsets containing US1120S, US1065 or US1041. An id with US1120 but
            // without the S does not match here, whereas IsBusinessFormset accepts it.
            if(!(param1.Contains("US1120S") || (param1.Contains("US1065") || (param1.Contains("US1041")))))
            {
                return TopicListFilterResults.RemoveTopicAndChildren;
            }
            return TopicListFilterResults.DisplayTopic;
        }
        #endregion Filing Filters

      
        internal static bool IsBusinessProduct()
        {
            // Uses Resolve rather than TryResolve, and returns true only for the MiniBiz edition.
            var entitlement = Map.Factory.Ioc.Resolve<IEntitlementService>();
            if (entitlement.EntitledEdition != VariantConst.EditionNames.MiniBiz)
            {
                return false;
            }
            return true;
        }

        internal static bool HasStatesInstalled()
        {
            // Counts installed states that the entitlement service reports as entitled, and true
            // needs at least one. A missing interop or service gives false. An exception is logged
            // and keeps the count reached so far, so a failure after the first entitled state
            // still returns true.
            int hasStates = 0;
            try
            {
                var efInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                if (efInterop is null)
                {
                    return false;
                }
                List<StateInfo> stateInfo = efInterop.InstalledStatesList;
                var _entitlementService = Map.Factory.Ioc.TryResolve<IEntitlementService>();
                if (_entitlementService is null)
                {
                    return false;
                }

                foreach (StateInfo state in stateInfo)
                {
                    if (_entitlementService.IsStateEntitled(state.FormsetId))
                    {
                        hasStates++;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("HasStatesInstalled:Exception raised");
                Logger.Instance().Error(ex.Message);
            }
            if (hasStates <= 0)
            {
                return false;
            }
            return true;
        }


        internal static bool IsBusinessFormset(string formsetId)
        {
            // This is a substring match, so an id containing US1120S also matches through US1120.
            return (formsetId.Contains("US1120") || formsetId.Contains("US1065") || formsetId.Contains("US1041"));
        }

    }
}
