/*
 * Sells entitlements from inside the product and applies the results: it builds commerce items
 * (state returns, state e-file, audit defense, TTLive, edition upgrades), shows a purchase window
 * for them, and feeds the response back into the return. Each presenter holds a CommerceContext
 * fetched for the current tax return. Setting Items stamps the return id or SKU onto the items.
 * The request methods set the context's Request type before passing the context to the
 * EntitlementService singleton. The static Purchase* helpers build items and go through
 * InvokePurchaseDialog, which may demand sign-in and a save first, shows the window, and then runs
 * PostProcessResponse on the result.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.OII;
using Intuit.Dalvevik.Wte.Service.Overlay;
using Intuit.Dalvevik.Wte.Service.Resources;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Threading;
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
	/// <summary>
	/// Instances serve one purchase window or price request. The static members are entry points
	/// for other services: most create a fresh presenter or forward straight to EntitlementService.
	/// </summary>
	public class EntitlementPresenter
	{
		/// <summary>
		/// Shared by every instance method. The request methods overwrite its Request field, so the
		/// context always carries the type of the last request built through this presenter.
		/// </summary>
		private CommerceContext myContext;
		/// <summary>
		/// Used as the first part of the error text that InvokePurchaseDialog throws when every
		/// e-commerce purchase URL comes back empty.
		/// </summary>
		private const string kLockedProductUrlConfigurationMessage = "Oh dear. TurboTax cannot determine the address to our payment system because the file url.config is locked by another program.";
		public EntitlementPresenter()
		{
			// Each presenter gets its own context for whichever tax return is current when it is
			// constructed. The static helpers therefore build a new presenter per call, so they
			// always pick up the current return.
			myContext = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
		}
		public System.Uri ECommercePurchaseURL
		{
			get
			{
				// A null or empty item list gives null rather than a URI, so callers must handle a
				// missing address.
				if (Items == null || !Items.Any())
				{
					return null;
				}
				// The checks test disjoint item mixes. The first five need exactly one distinct
				// product type and the last needs exactly two, so at most one branch can match.
				// Example: two State items reduce to {State} and take the state purchase URL.
				if (IsStatePurchase(Items))
				{
					Logger.Instance().Info("ECommercePurchaseEntitlementPresenter:Get State Download URL");
					return new System.Uri(EntitlementService.Instance.ECommerceStatePurchaseURL());
				}
				if (IsProductUpgrade(Items))
				{
					Logger.Instance().Info("ECommercePurchaseEntitlementPresenter:Get Product Upgrade URL");
					return new System.Uri(EntitlementService.Instance.ECommerceUpgradePurchaseURL());
				}
				if (IsStateEfile(Items))
				{
					Logger.Instance().Info("ECommercePurchaseEntitlementPresenter:Get State EFile URL");
					return new System.Uri(EntitlementService.Instance.ECommerceStateEFilePurchaseURL());
				}
				if (IsAuditDefense(Items))
				{
					Logger.Instance().Info("ECommercePurchaseEntitlementPresenter:Get Audit Defense URL");
					return new System.Uri(EntitlementService.Instance.ECommerceAuditDefensePurchaseURL());
				}
				if (IsTTLive(Items))
				{
					Logger.Instance().Info("ECommercePurchaseEntitlementPresenter:Get TTLive URL");
					return new System.Uri(EntitlementService.Instance.ECommerceTTLivePurchaseURL());
				}
				if (IsStateEfileAndAuditDefense(Items))
				{
					Logger.Instance().Info("EntitlementPresenter:Get State Efile and Audit Defense URL");
					return new System.Uri(EntitlementService.Instance.ECommerceStateEFileAndADPurchaseURL());
				}
				return new System.Uri(string.Empty);
			}
		}
		public string ECommerceRestorePurchaseURL
		{
			get
			{
				// Forwarded unchanged to the service. Unlike ECommercePurchaseURL, it does not
				// depend on the current items.
				return EntitlementService.Instance.ECommerceRestorePurchaseURL();
			}
		}
		public string PurchaseURL
		{
			get
			{
				return EntitlementService.Instance.EntitlementPurchaseURL();
			}
		}
		public void SetFedFomId()
		{
			// Runs only for small-business returns that have no primary formset yet. An existing
			// PrimaryFormsetId is never overwritten.
			if (EasyStepActions.IsSmallBusiness && string.IsNullOrWhiteSpace(myContext.PrimaryFormsetId))
			{
				var service = Factory.Ioc.Resolve<ITaxDataModelService>();
				string mappingXPath = "/FormSetIDList/FormSetID";
				var mctCode = "";
				// Only the first item is used because of the break below. Each item is cast to
				// StateItem, so a non-state first item would fail the cast. With no items, the
				// XPath keeps no key filter.
				foreach (StateItem item in this.Items)
				{
					mctCode = service.GetFormsetInfoMapValue("tpsFormsetId", item.StateId, "mct");
					// Only the last character of the mct code, lower-cased, becomes the key. For
					// an mct code ending in 'B' the path becomes
					// /FormSetIDList/FormSetID[@Key='b'].
					mappingXPath = String.Concat(mappingXPath, "[@Key='", mctCode[mctCode.Length - 1].ToString().ToLower(), "']");
					break;
				}
				// The mapping is looked up in the WNTA configuration, with an empty string as the
				// default when no entry matches.
				myContext.PrimaryFormsetId = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.HomeBase.BizMCTtoFedMapping", mappingXPath, "");
			}
		}
		/// <summary>
		/// Static, so it is shared by all presenters. It is written only through SetIsReviewTab.
		/// </summary>
		private static bool isReviewTab = false;
		internal static void SetIsReviewTab(bool isReview)
		{
			isReviewTab = isReview;
		}
		public string PhonePurchaseURL
		{
			get
			{
				int index;
				// The trial URL is chosen only when the context holds exactly one item and that
				// item is a Trial. A null list, several items, or any other single product selects
				// the regular phone purchase URL.
				if (myContext.Items == null || myContext.Items.Count != 1 || myContext.Items[0].GetProductType != ProductType.Trial)
				{
					index = 0;
				}
				else
				{
					index = 1;
				}
				// Both URLs are read on every get. A missing key gives an empty string, not null.
				string phonePurchaseTrial = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "Intuit.Dalvevik.Wte.Service.Entitlement.PhonePurchaseTrial", string.Empty);
				string phonePurchase = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "Intuit.Dalvevik.Wte.Service.Entitlement.PhonePurchase", string.Empty);
				if (index == 0)
				{
					return phonePurchase;
				}
				return phonePurchaseTrial;
			}
		}
		public string FreeStateSelectionURL
		{
			get
			{
				return ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "Intuit.Dalvevik.Wte.Service.Entitlement.FreeStateSelection", string.Empty);
			}
		}
		public string NavigateErrorURL
		{
			get
			{
				return ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "Intuit.Dalvevik.Wte.Service.Entitlement.NavigateError", string.Empty);
			}
		}
		public string OrderHistoryURL
		{
			get
			{
				return EntitlementService.Instance.EntitlementOrderHistoryURL();
			}
		}
		public string ECommerceOrderHistoryURL
		{
			get
			{
				return EntitlementService.Instance.ECommerceEntitlementOrderHistoryURL();
			}
		}
		public string ContentTypeHeader
		{
			get
			{
				return EntitlementService.Instance.ContentTypeHeader;
			}
		}
		public IList<ICommerceItem> Items
		{
			get
			{
				return myContext.Items;
			}
			// SetItemData enumerates the new list right away, so the value should not be null.
			// Assigning a list is what attaches the return id or SKU to its items.
			set
			{
				myContext.Items = value;
				SetItemData();
			}
		}
		public EntitlementResponse Response
		{
			get
			{
				// Reads the service's shared Response, not anything stored on this presenter.
				return EntitlementService.Instance.Response;
			}
		}
		public static string EditionTitle
		{
			get
			{
				return myEditionTitle;
			}
			// Null assignments are ignored, so the last non-null title stays in effect. Each
			// accepted value is also pushed to the native entitlement layer.
			set
			{
				if (value != null)
				{
					myEditionTitle = value;
					EntitlementInterop.EntitlementImpl.Instance().SetEntitledEditionTitle(myEditionTitle);
				}
			}
		}
		/// <summary>
		/// Does nothing unless the response is entitled. The loop only collects work: states are
		/// delivered in one batch afterwards, and the upgrade notification is published at most
		/// once after the loop.
		/// </summary>
		public void PostProcessResponse(EntitlementResponse response, bool useSpecialRebuildTabBar = false)
		{
			if (response.Entitled)
			{
				bool refresh = false;
				List<string> stateList = new List<string>();
				foreach (EntitlementItem item in response.ResponseItems)
				{
					// A trial item only requests the final refresh notification. It changes no
					// state here.
					if (item.Trial)
					{
						refresh = true;
					}
					if (item.State)
					{
						stateList.Add(item.StateId);
					}
					if (item.Upgrade)
					{
						// An upgrade is recorded in the native layer and in the persisted edition.
						// Then listeners are told, the price cache is cleared and fully reloaded
						// with forced refresh, and the fees are written back into the formset, in
						// that order so the new edition's prices are used.
						EntitlementInterop.EntitlementImpl.Instance().SetEntitledEditon(item.UpgradeIdAsNumeric);
						EntitlementService.Instance.PersistedEntitledEdition = item.UpgradeIdAsNumeric;
						ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Entitlement.IProductActiveEntitlmentsUpdateNotification", this, new EventArgs());
						EntitlementService.Instance.DeleteAllPrices();
						EntitlementService.Instance.GetAllPrices(true);
						EntitlementInterop.EntitlementImpl.Instance().PopulateFeesInFormset();
						refresh = true;
					}
				}
				// Example: a response with state items for two states produces one StateFulfill
				// call carrying both ids. If no delivery service answers the publish, the states
				// are not fulfilled here.
				if (stateList.Count > 0)
				{
					StateFulfillEventArgs stateFulfillEventArgs = new StateFulfillEventArgs();
					stateFulfillEventArgs.StateList = stateList;
					IDeliveryService deliveryService = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Delivery.IDeliveryServiceInstance", this, new EventArgs()) as IDeliveryService;
					if (deliveryService != null)
					{
						deliveryService.StateFulfill(stateFulfillEventArgs, true, useSpecialRebuildTabBar);
					}
				}
				// Set when any item was a trial or an upgrade. A response with only state items
				// publishes no upgrade notification.
				if (refresh)
				{
					ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceUpgradeNotification", this, new EventArgs());
				}
			}
		}
		/// <summary>
		/// Matches each item by its product type and then by its concrete class. An item whose type
		/// matches but whose class differs is left untouched. Trial items get the SKU; every other
		/// handled type gets the tax return id from the context.
		/// </summary>
		private void SetItemData()
		{
			foreach (ICommerceItem item in Items)
			{
				if (item.GetProductType == ProductType.TTLive)
				{
					TTLiveItem ttlItem = item as TTLiveItem;
					if (ttlItem != null)
					{
						ttlItem.TaxReturnId = myContext.Return;
					}
				}
				if (item.GetProductType == ProductType.AuditDefense)
				{
					AuditDefenseItem adItem = item as AuditDefenseItem;
					if (adItem != null)
					{
						adItem.TaxReturnId = myContext.Return;
					}
				}
				if (item.GetProductType == ProductType.AuditDefenseRTLTBundle)
				{
					AuditDefenseRTLifeTimeBundleItem rtItem = item as AuditDefenseRTLifeTimeBundleItem;
					if (rtItem != null)
					{
						rtItem.TaxReturnId = myContext.Return;
					}
				}
				if (item.GetProductType == ProductType.AuditDefenseRTOneYrBundle)
				{
					AuditDefenseRTOneYearBundleItem bundleRTItem = item as AuditDefenseRTOneYearBundleItem;
					if (bundleRTItem != null)
					{
						bundleRTItem.TaxReturnId = myContext.Return;
					}
				}
				if (item.GetProductType == ProductType.Trial)
				{
					TrialItem trialItem = item as TrialItem;
					if (trialItem != null)
					{
						trialItem.TargetSku = myContext.SKU;
					}
				}
				if (item.GetProductType == ProductType.FederalPrep)
				{
					FedPrepItem fpItem = item as FedPrepItem;
					if (fpItem != null)
					{
						fpItem.TaxReturnId = myContext.Return;
					}
				}
				// Both state e-file product types share the StateEFileItem class.
				if (item.GetProductType == ProductType.StateEFileDocDefault || item.GetProductType == ProductType.StateEFileDocIndependent)
				{
					StateEFileItem stateItem = item as StateEFileItem;
					if (stateItem != null)
					{
						stateItem.TaxReturnId = myContext.Return;
					}
				}
			}
		}
		public string ECommerceGetData(List<string> data)
		{
			// The request type must be set before the service reads the context. Here BaseExecute
			// marks a purchase request, and the service result is serialized to a JSON string.
			myContext.Request = TransactionType.BaseExecute;
			JavaScriptSerializer jss = new JavaScriptSerializer();
			return jss.Serialize(EntitlementService.Instance.GetECommerceData(myContext, data));
		}
		public byte[] PurchasePostData()
		{
			myContext.Request = TransactionType.BaseExecute;
			return EntitlementService.Instance.RequestPostData(myContext);
		}
		public byte[] HistoryPostData()
		{
			// Same post-data builder as PurchasePostData, but History makes the service build an
			// order-history request.
			myContext.Request = TransactionType.History;
			return EntitlementService.Instance.RequestPostData(myContext);
		}
		public EntitlementResponse GetPrice()
		{
			// Prices only the items currently in the context. GetAllPrices instead refreshes the
			// whole price set without forcing.
			myContext.Request = TransactionType.Price;
			return EntitlementService.Instance.GetSpecificPrices(myContext);
		}
		public void GetAllPrices()
		{
			EntitlementService.Instance.GetAllPrices(false);
		}
		public bool ContainsEntitlement(OrderResponse orderResponse)
		{
			// Two overloads: this one takes an already parsed order response, and the string
			// overload hands the service the raw HTML document. Both check it against this
			// presenter's context.
			return EntitlementService.Instance.ProcessResponseUtil(orderResponse, myContext);
		}
		public bool ContainsEntitlement(string htmldoc)
		{
			return EntitlementService.Instance.ProcessResponse(htmldoc, myContext);
		}
		public bool OfferPhonePurchase
		{
			get
			{
				return EntitlementService.Instance.OfferPhonePurchase(myContext);
			}
		}
		public bool OfferReentitlement
		{
			get
			{
				return EntitlementService.Instance.OfferReentitlement(myContext);
			}
		}
		public bool ShowFreeStateFlow
		{
			get
			{
				bool showFreeStateFlow = false;
				// True only when a free state is still available and the purchase is for exactly
				// one StateItem. Example: one free state left and one StateItem gives true; two
				// StateItems gives false.
				if (EntitlementService.Instance.GetAvailableFreeStates() > 0 && Items.Count == 1 && Items[0] is StateItem)
				{
					showFreeStateFlow = true;
				}
				return showFreeStateFlow;
			}
		}
		public PhoneInfo StartPhoneSession()
		{
			return EntitlementService.Instance.StartPhoneSession(myContext);
		}
		public bool VerifyPhoneEntitlement(PhoneInfo phoneInfo)
		{
			// A null session is rejected before anything is validated.
			if (phoneInfo == null)
			{
				return false;
			}
			bool validated = true;
			// Every item is validated and gets its Validated flag, even after one has failed,
			// because the native call runs before the && test. Any single failure stops
			// verification.
			foreach (PhonePurchaseItem item in phoneInfo.Items)
			{
				bool itemValid = EntitlementInterop.EntitlementImpl.Instance().PhonePurchaseSessionValidate(item);
				item.Validated = itemValid;
				validated = validated && itemValid;
			}
			if (!validated)
			{
				return false;
			}
			foreach (PhonePurchaseItem phoneItem in phoneInfo.Items)
			{
				// A state MCT code from the phone purchase is translated to a tps formset id and
				// written onto the context's first item, whether that item is a StateItem or a
				// StateEFileItem. If the tax data service cannot be resolved, the id becomes null.
				if (!String.IsNullOrWhiteSpace(phoneItem.StateMCTCode))
				{
					var service = Factory.Ioc.TryResolve<ITaxDataModelService>();
					var formsetId = service?.GetFormsetInfoMapValue("mct", phoneItem.StateMCTCode, "tpsFormsetId");

					StateItem currentItem = myContext.Items[0] as StateItem;
					StateEFileItem eFileItem = myContext.Items[0] as StateEFileItem;
					if (currentItem != null)
					{
						currentItem.StateId = formsetId;
					}
					if (eFileItem != null)
					{
						eFileItem.StateId = formsetId;
					}
				}
			}
			return EntitlementService.Instance.VerifyPhoneEntitlement(phoneInfo);
		}
		public void EndPhoneSession(PhoneInfo info)
		{
			// A null session is ignored, so this may be called after a session that never started.
			if (info == null)
			{
				return;
			}
			EntitlementService.Instance.EndPhoneSession(info);
		}
		public string ItemHeader()
		{
			// The description comes from the service for the context's items, with "Purchase " in
			// front.
			return "Purchase " + EntitlementService.Instance.GetSingleItemDescription(myContext);
		}
		public TransactionSubType ContextSubType
		{
			set
			{
				myContext.RequestSubType = value;
			}
		}
		public static bool StateDownloadDuringTaxContainerOpen
		{
			get;
			set;
		}
		public static bool EntitlmentHandler(ICommerceItem item)
		{
			return EntitlementService.Instance.IsEntitled(item);
		}
		public static void SetEntitlementHandler(EntitlementItem item)
		{
			EntitlementService.Instance.SetEntitlement(item);
		}
		public static int GetEFileCount()
		{
			return EntitlementService.Instance.GetEFileCount();
		}
		public static bool UpdateEFileCount(int value)
		{
			return EntitlementService.Instance.UpdateEFileCount(value);
		}
		public static bool TrackFilingHandler(PrepType prepType)
		{
			return EntitlementService.Instance.TrackFiling(prepType);
		}
		public static int GetAvailableFreeStatesHandler()
		{
			return EntitlementService.Instance.GetAvailableFreeStates();
		}
		public static void TaxReturnProjectCreatedHandler()
		{
			EntitlementService.Instance.TaxReturnProjectCreated();
		}
		public static bool IsStateEntitled(string formSetId)
		{
			return EntitlementService.Instance.IsStateEntitled(formSetId);
		}
		public static void InvokeSaveEntitlementsDialogHandler()
		{
			EntitlementPresenter.InvokeSaveEntitlementsDialog();
		}
		public static EntitlementResponse PriceHandler(IList<ICommerceItem> items)
		{
			// The object initializer runs the Items setter, so return ids and SKU are stamped onto
			// the items before GetPrice builds the price request.
			EntitlementPresenter presenter = new EntitlementPresenter
			{
				Items = items
			};
			return presenter.GetPrice();
		}
		public static void AllPricesHandler()
		{
			EntitlementPresenter presenter = new EntitlementPresenter();
			presenter.GetAllPrices();
		}
		public static IList<EntitlementItem> PurchaseStatesHandler(IList<StateItem> items, bool forceStateSelection)
		{
			EntitlementPresenter presenter = new EntitlementPresenter();
			return presenter.PurchaseStates(items, forceStateSelection, false);
		}
		public static IList<EntitlementItem> PurchaseStatesHandler(IList<StateItem> items, bool forceStateSelection, bool useSpecialRebuildTabBar)
		{
			EntitlementPresenter presenter = new EntitlementPresenter();
			return presenter.PurchaseStates(items, forceStateSelection, useSpecialRebuildTabBar);
		}
		/// <summary>
		/// Returns the entitlements granted for the given states, either built locally or taken
		/// from the purchase window's response.
		/// </summary>
		public IList<EntitlementItem> PurchaseStates(IList<StateItem> items, bool forceStateSelection, bool useSpecialRebuildTabBar)
		{
			IList<EntitlementItem> entiltedItems = new List<EntitlementItem>();
			int entitledStates = 0;
			if (items != null)
			{
				// Counts the states the user already owns. A null list counts zero.
				foreach (StateItem item in items)
				{
					entitledStates += (EntitlementService.Instance.IsEntitled(item) ? 1 : 0);
				}
			}
			if (items == null || items.Count == 0)
			{
				// With no states given, the window opens with a blank StateItem so the user can
				// choose a state there.
				entiltedItems = InvokePurchaseDialog(new StateItem(), useSpecialRebuildTabBar).ResponseItems;
			}
			else
			{
				// When every requested state is already owned and selection is not forced, no
				// window opens. Example: two owned states give two free State entitlements at
				// price 0.00. If even one is not owned, all of the states go to the window.
				if (!forceStateSelection && items.Count == entitledStates)
				{
					// entitle states that were already purchased
					foreach (StateItem item in items)
					{
						EntitlementItem stateEntitlement = new EntitlementItem();
						stateEntitlement.Name = ProductType.State.ToString();
						stateEntitlement.AddAttribute("state", item.StateId);
						stateEntitlement.PaymentMethod = PaymentMethod.Free;
						stateEntitlement.Price = "0.00";
						stateEntitlement.PricePaid = "0.00";
						entiltedItems.Add(stateEntitlement);
					}
				}
				else
				{
					IList<ICommerceItem> purchaseList = new List<ICommerceItem>();
					// Copies the states into an ICommerceItem list, which is the type
					// InvokePurchaseDialog expects.
					foreach (ICommerceItem item in items)
					{
						purchaseList.Add(item);
					}
					entiltedItems = InvokePurchaseDialog(purchaseList, useSpecialRebuildTabBar).ResponseItems;
				}
			}
			return entiltedItems;
		}
		public static bool PurchaseStateEFile()
		{
			// Stays true when nothing needs buying. It is false only when the e-filing interop
			// cannot be resolved or the window returns a non-entitled response.
			bool success = true;
			List<ICommerceItem> efileItems = new List<ICommerceItem>();
			IElectronicFilingInterop eFile = Factory.Ioc.TryResolve<IElectronicFilingInterop>() as IElectronicFilingInterop;
			if (eFile == null)
			{
				return false;
			}
			foreach (StateInfo items in eFile.SelectedEFilingList)
			{
				// Additional state filings are logged and left out of the purchase.
				if (items.IsAdditionalStateFiling)
				{
					LoggerUtil.CloudLoggingInfo("AdditionalTTDFiling", "Additional filing being skipped from the state E-File purchase list. State Info = " + items.FormsetId + " Tax Return ID = " + EasyStep.ElectronicFiling.ElectronicFiling.GetTaxReturnID());
				}
				else
				{
					// Only states with no payment method recorded for their e-file are bought, so
					// states already paid are skipped.
					if (EntitlementInterop.EntitlementImpl.Instance().GetStateEFilePaidWith(items.FormsetId, items.Extension) == PaymentMethod.None)
					{
						StateEFileItem stateEFileItem = new StateEFileItem(items.Extension);
						// for efile formset the state id is the MCT id corresponding to state
						stateEFileItem.StateId = items.MctCode;

						efileItems.Add(stateEFileItem);
					}
				}
			}
			if (efileItems.Count > 0)
			{
				success = InvokePurchaseDialog(efileItems).Entitled;
			}
			return success;
		}
		public static bool PurchaseTTLive()
		{
			// Starts false, unlike the other Purchase helpers. Any exception in the flow,
			// including the one thrown for empty purchase URLs, is logged and reported as false.
			bool success = false;
			try
			{
				TTLiveItem ttLiveItem = new TTLiveItem();
				CommerceContext myCommerceContext = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
				if (myCommerceContext != null && ttLiveItem != null)
				{
					ttLiveItem.TaxReturnId = myCommerceContext.Return;
					success = InvokePurchaseDialog(ttLiveItem).Entitled;
				}
			}
			catch (Exception ex)
			{
				LoggerUtil.CloudLoggingError("ECommercePurchase", "Exception caught in Purchase TTLive flow." + ex);
			}
			return success;
		}
		public static bool PurchaseAuditDefense()
		{
			// Stays true when no commerce context is available, because the window is then not
			// opened.
			bool success = true;
			AuditDefenseItem auditDefenseItem = new AuditDefenseItem();
			CommerceContext myCommerceContext = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
			if (myCommerceContext != null && auditDefenseItem != null)
			{
				auditDefenseItem.TaxReturnId = myCommerceContext.Return;
				success = InvokePurchaseDialog(auditDefenseItem).Entitled;
			}
			return success;
		}
		public static bool PurchaseAuditDefenseRTLifeTimeBundle()
		{
			bool success = true;
			AuditDefenseRTLifeTimeBundleItem auditDefenseRTLifeTimeBundleItem = new AuditDefenseRTLifeTimeBundleItem();
			CommerceContext myCommerceContext = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
			if (myCommerceContext != null && auditDefenseRTLifeTimeBundleItem != null)
			{
				auditDefenseRTLifeTimeBundleItem.TaxReturnId = myCommerceContext.Return;
				success = EntitlementPresenter.InvokePurchaseDialog(auditDefenseRTLifeTimeBundleItem).Entitled;
			}
			return success;
		}
		public static bool PurchaseAuditDefenseRTOneYearBundle()
		{
			bool success = true;
			AuditDefenseRTOneYearBundleItem bundleItem = new AuditDefenseRTOneYearBundleItem();
			CommerceContext myCommerceContext = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
			if (myCommerceContext != null && bundleItem != null)
			{
				bundleItem.TaxReturnId = myCommerceContext.Return;
				success = EntitlementPresenter.InvokePurchaseDialog(bundleItem).Entitled;
			}
			return success;
		}
		public static bool PurchaseAuditDefenseAndStateEFile()
		{
			bool success = true;
			// The audit defense item is added first, so the list is never empty and the window
			// always opens once the e-filing interop resolves. The state e-file items that follow
			// are filtered the same way as in PurchaseStateEFile.
			List<ICommerceItem> items = new List<ICommerceItem>();
			AuditDefenseItem auditDefenseItem = new AuditDefenseItem();
			CommerceContext myCommerceContext = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
			items.Add(auditDefenseItem);
			IElectronicFilingInterop eFile = Factory.Ioc.TryResolve<IElectronicFilingInterop>() as IElectronicFilingInterop;
			if (eFile == null)
			{
				return false;
			}
			foreach (StateInfo item in eFile.SelectedEFilingList)
			{
				if (item.IsAdditionalStateFiling)
				{
					LoggerUtil.CloudLoggingInfo("AdditionalTTDFiling", "Additional filing being skipped from the AD + state E-File purchase list. State Info = " + item.FormsetId + " Tax Return ID = " + EasyStep.ElectronicFiling.ElectronicFiling.GetTaxReturnID());
				}
				else
				{
					if (EntitlementInterop.EntitlementImpl.Instance().GetStateEFilePaidWith(item.FormsetId, item.Extension) == PaymentMethod.None)
					{
						StateEFileItem itemState = new StateEFileItem(item.Extension);
						// the state id is the MCT id
						itemState.StateId = item.MctCode;
						items.Add(itemState);
					}
				}
			}
			if (items.Count > 0)
			{
				success = InvokePurchaseDialog(items).Entitled;
			}
			return success;
		}
		public static bool PurchaseUpgrade(VariantConst.EditionNames edition)
		{
			UpgradeItem upgradeItem = new UpgradeItem();
			upgradeItem.TargetUpgrade = edition;
			// Success means the response contains an upgrade item for exactly the requested
			// edition. Example: asking for one edition and receiving an upgrade to a different one
			// returns false.
			EntitlementResponse response = InvokePurchaseDialog(upgradeItem);
			foreach (EntitlementItem item in response.ResponseItems)
			{
				if (item.Upgrade)
				{
					if (item.UpgradeIdAsNumeric == edition)
					{
						return true;
					}
				}
			}
			return false;
		}
		public static EntitlementResponse InvokePurchaseDialog(ICommerceItem item)
		{
			List<ICommerceItem> commercePurchaseList = new List<ICommerceItem>();
			commercePurchaseList.Add(item);
			return InvokePurchaseDialog(commercePurchaseList, false);
		}
		public static EntitlementResponse InvokePurchaseDialog(ICommerceItem item, bool useSpecialRebuildTabBar)
		{
			List<ICommerceItem> commercePurchaseList = new List<ICommerceItem>();
			commercePurchaseList.Add(item);
			return InvokePurchaseDialog(commercePurchaseList, useSpecialRebuildTabBar);
		}
		/// <summary>
		/// Returns true when there is no active project or it has no unsaved changes. For a dirty
		/// project it asks OK/Cancel: OK saves and returns the save result, while Cancel or any
		/// other answer returns false. If the prompt publish returns no AlertEventArgs, it also
		/// returns true.
		/// </summary>
		internal static bool SaveBeforePurchasing(string savePrompt)
		{
			var taxDataService = Factory.Ioc.TryResolve<ITaxDataModelService>();
			if (taxDataService != null && taxDataService.ActiveTaxReturnProject != null)
			{
				TaxReturnProject activeTaxReturnProject = taxDataService.ActiveTaxReturnProject;
				if (activeTaxReturnProject != null && activeTaxReturnProject.Dirty)
				{
					// A blank prompt falls back to the standard save-before-updating text.
					if (String.IsNullOrWhiteSpace(savePrompt))
					{
						savePrompt = EntitlementPrompts.SaveFileBeforeUpdating;
					}
					AlertEventArgs alertEventArgs = new AlertEventArgs(savePrompt, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
					AlertEventArgs returnValue = UseCase.UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", null, alertEventArgs) as AlertEventArgs;
					if (returnValue != null)
					{
						switch (returnValue.Result)
						{
							case System.Windows.Forms.DialogResult.OK:
								{
									var result = UseCase.UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SaveTaxReturn", null, new UseCase.SaveTaxReturnEventArgs());
									// A null save result counts as a failed save.
									return result != null && (bool)result;
								}
							case System.Windows.Forms.DialogResult.Cancel:
							default:
								{
									return false;
								}
						}
					}
				}
			}
			return true;
		}
		static EntitlementResponse entlResponse = new EntitlementResponse();
		public static EntitlementResponse InvokePurchaseDialog(IList<ICommerceItem> items)
		{
			return EntitlementPresenter.InvokePurchaseDialog(items, false);
		}
		/// <summary>
		/// Precondition: items must hold at least one element, because items[0] is read for logging
		/// on every path. Returns a non-entitled response whenever the user backs out before or
		/// during the window.
		/// </summary>
		public static EntitlementResponse InvokePurchaseDialog(IList<ICommerceItem> items, bool useSpecialRebuildTabBar)
		{
			bool skipSaveBeforePurchase = false;
			EntitlementResponse entlResponse = new EntitlementResponse();

			// The sign-in gate is skipped when the user is already signed in or the feature is
			// off. Inside it, the save prompt comes before sign-in, and skipSaveBeforePurchase
			// records this so the user is not asked a second time.
			if (Pmcs.Pmcs.FeatureState("enableURLHydration", true))
			{
				if (!OIIHandler.IsUserSignedIn)
				{
					if (!EntitlementPresenter.SaveBeforePurchasing(EntitlementPrompts.SaveFileBeforeUpdating))
					{
						return entlResponse;
					}
					skipSaveBeforePurchase = true;

					LoggerUtil.CloudLoggingInfo("ECommercePurchase",
						"URL Hydration experiment is ON. Launching native OII before purchase widget for " + items[0].GetProductType + " Count=" + items.Count);

					launchOIIandPurchase("Purchase", items);
					// The sign-in state is read again right after the overlay publish returns.
					// Only a user who has signed in or chosen guest checkout goes on to the
					// purchase window.
					if (!OIIHandler.IsUserSignedIn && !OIIHandler.IsGuestCheckoutSelected) //User not chosen guest and not even signed-in
					{
						LoggerUtil.CloudLoggingWarn("ECommercePurchase",
						"URL Hydration experiment is ON. User has not signed-in and guest login is not selected. Not launching the purchase widget for " + items[0].GetProductType + " Count=" + items.Count);
						return entlResponse;
					}

					LoggerUtil.CloudLoggingInfo("ECommercePurchase",
						"URL Hydration experiment is ON. User signed-in or chose Guest. Launching the purchase widget for " + items[0].GetProductType + " Count=" + items.Count);
				}
			}
			LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Launching the purchase widget for " + items[0].GetProductType + " Count=" + items.Count);

			EntitlementPresenter presenter = new EntitlementPresenter();
			entlResponse.Entitled = false;
			// All five purchase URLs being empty is treated as the product URL configuration file
			// being locked. The code looks for the process holding the file, adds its window title
			// and executable to the message, logs it, clears the progress screen it just opened,
			// and throws ApplicationException with that message.
			if (EntitlementService.Instance != null
				&& string.IsNullOrEmpty(EntitlementService.Instance.ECommerceStatePurchaseURL())
				&& string.IsNullOrEmpty(EntitlementService.Instance.ECommerceUpgradePurchaseURL())
				&& string.IsNullOrEmpty(EntitlementService.Instance.ECommerceStateEFilePurchaseURL())
				&& string.IsNullOrEmpty(EntitlementService.Instance.ECommerceAuditDefensePurchaseURL())
				&& string.IsNullOrEmpty(EntitlementService.Instance.ECommerceStateEFileAndADPurchaseURL()))
			{
				ProgressEventArgs progressEventArgs = new ProgressEventArgs("", "Please Wait...");
				progressEventArgs.Manual = true;
				ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", presenter, progressEventArgs);
				Map.Base.Config.IBaseConfiguration configuration = ConfigManager.GetConfiguration(ConfigConst.ProductUrlConfiguration);
				string configUrl = configuration.GetString("OnLine.EntitlementPurchase", string.Empty);
				string lockerProcess = string.Empty;
				string errMessage = string.Empty;
				var processLockingFile = new LockProcessFinder().GetProcessesLockingFile(configuration.XmlFilePathProperty);
				if (processLockingFile != null && processLockingFile.Count > 0)
				{
					var checkLocker = processLockingFile.First();
					if (checkLocker != null)
					{
						lockerProcess = "Please shut down program --> " + checkLocker.MainWindowTitle + " run as " + checkLocker.MainModule.FileName + ".";
					}
				}
				errMessage = kLockedProductUrlConfigurationMessage + "\n\n";
				if (!string.IsNullOrEmpty(lockerProcess))
				{
					errMessage += lockerProcess;
				}

				Logger.Instance().Error("Locked ProductUrlConfiguration");
				Logger.Instance().Error(errMessage);

				//Kill processing screen
				ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", presenter, new ProgressEventArgs());
				throw new System.ApplicationException(errMessage);
			}

			// By operator precedence, the save prompt runs when the feature is off, or when the
			// list is non-empty, its first item is not TTLive and no save happened in the sign-in
			// gate. A declined or failed save returns the non-entitled response.
			if (items.Count > 0 && (items[0].GetProductType != ProductType.TTLive && !skipSaveBeforePurchase) || !Pmcs.Pmcs.FeatureState("enableURLHydration", true))
				if (!EntitlementPresenter.SaveBeforePurchasing(EntitlementPrompts.SaveFileBeforeUpdating))
				{
					return entlResponse;
				}

			Window purchaseWindow;
			// The feature flag defaults to false, so the WPF ECommerceView is used unless the
			// WinForms-hosted view is switched on.
			if (Pmcs.Pmcs.FeatureState("enableECommerceWinForm", false))
			{
				purchaseWindow = new ECommerceWFView(items);
			}
			else
			{
				purchaseWindow = new ECommerceView(items);
			}
			if (System.Windows.Application.Current != null && purchaseWindow.IsVisible)
			{
				purchaseWindow.Owner = System.Windows.Application.Current.MainWindow;
			}
			var wrappedWindow = new Map.UI.Wpf.WpfDialogPromptProxy(purchaseWindow);
			if (System.Windows.Application.Current != null)
			{
				// Activation is queued on the current dispatcher at Background priority rather
				// than called directly, so it runs after pending higher-priority dispatcher work.
				Dispatcher.CurrentDispatcher.InvokeAsync(() => purchaseWindow.Activate(), DispatcherPriority.Background);
			}
			ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", wrappedWindow, new EventArgs());
			// Only a dialog result of true reads a response. A closed or cancelled window returns
			// the initial response with Entitled false.
			if (purchaseWindow.DialogResult == true)
			{
				if (purchaseWindow is ECommerceWFView)
				{
					entlResponse = (purchaseWindow as ECommerceWFView).GetResponse();
				}
				else if (purchaseWindow is ECommerceView)
				{
					entlResponse = (purchaseWindow as ECommerceView).GetResponse();
				}

				// Entitled survives only for a "purchase" response, or for a "history" response
				// flagged as re-entitlement. Example: a "history" response without that flag ends
				// non-entitled.
				if (entlResponse.ResponseType != "purchase")
				{
					if (entlResponse.ResponseType != "history" || !entlResponse.ReentitlementResponse)
					{
						entlResponse.Entitled = false;
					}
				}

				// Post-processing uses the presenter owned by the window, whose context holds the
				// items and transaction the window worked on, not the fresh presenter made above.
				if (purchaseWindow is ECommerceWFView)
				{
					presenter = (purchaseWindow as ECommerceWFView).GetPresenter();
				}
				else if (purchaseWindow is ECommerceView)
				{
					presenter = (purchaseWindow as ECommerceView).GetPresenter();
				}
				presenter.PostProcessResponse(entlResponse, useSpecialRebuildTabBar);

				EasyStepActions.SetVoucherDiscountInFormsFields();

				ITaxDataModelService taxDataService = Factory.Ioc.TryResolve<ITaxDataModelService>();
				// After an entitled purchase with an open tax return, the return is saved so the
				// new entitlements are stored with it.
				if (taxDataService != null && (taxDataService.ActiveTaxReturnProject != null) && entlResponse.Entitled)
				{
					EntitlementPresenter.InvokeSaveEntitlementsDialog();
				}
			}
			return entlResponse;
		}
		private static void launchOIIandPurchase(string workFlow, IList<ICommerceItem> commercePurchaseList)
		{
			LoggerUtil.CloudLoggingInfo("ECommercePurchase", "URL Hydration experiment is ON. Launching native OII before purchase widget.");
			// The OII overlay carries the workflow name and items. Order history passes a null
			// item list.
			var oii = new OIIUC()
			{
				WorkflowText = XAML_Resource.oiiLoginText,
				Workflow = workFlow,
				commerceItemsList = commercePurchaseList,
				OIITopicType = TopicType.Ecommerce,
			};

			ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.ShowOIIWindow", null, new ShowAppOverlayEventArgs { OverlayContent = oii });
		}
		public static void InvokeOrderHistoryDialog()
		{
			// Like the purchase flow, but it opens ECommerceOrderHistory and re-checks only the
			// sign-in state after the overlay, not guest checkout.
			if (Pmcs.Pmcs.FeatureState("enableURLHydration", true))
			{
				if (!OIIHandler.IsUserSignedIn)
				{
					LoggerUtil.CloudLoggingInfo("ECommercePurchase", "URL Hydration experiment is ON. Launching native OII before order history widget.");

					launchOIIandPurchase("OrderHistory", null);
					if (!OIIHandler.IsUserSignedIn)
					{
						LoggerUtil.CloudLoggingWarn("ECommercePurchase", "User has not signed-in. Not launching the order history widget.");
						return;
					}
					LoggerUtil.CloudLoggingWarn("ECommercePurchase", "User signed-in or chose Guest. Launching the order history widget.");
				}
			}

			Map.UI.Wpf.WpfDialogPromptProxy wrappedWindow = new Map.UI.Wpf.WpfDialogPromptProxy(new ECommerceOrderHistory());
			ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", wrappedWindow, new EventArgs());
		}
		public static bool InvokeSaveEntitlementsDialog()
		{
			// First tries a plain save. If that save reports false, it retries with SaveAs and
			// returns that result. A true first result or a null result returns false.
			UseCase.SaveTaxReturnEventArgs saveTaxReturnEventArgs = new UseCase.SaveTaxReturnEventArgs();
			saveTaxReturnEventArgs.SaveAs = false;
			var result = UseCase.UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SaveTaxReturn", null, saveTaxReturnEventArgs);
			if (result != null)
			{
				if (((bool)result) == false)
				{
					saveTaxReturnEventArgs.SaveAs = true;
					result = UseCase.UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SaveTaxReturn", null, saveTaxReturnEventArgs);
					return (bool)result;
				}
				else
				{
					return false;
				}
			}
			return false;
		}
		public IList<EntitlementItem> GetEntitlementsByMessageId()
		{
			// The local list hides the Items property. It stays empty when there is no context or
			// no transaction id.
			IList<EntitlementItem> Items = new List<EntitlementItem>();
			if (myContext != null && !string.IsNullOrEmpty(myContext.TransactionId))
			{
				// Passes whatever Cookies was set to beforehand. It may be null if the caller
				// never set it.
				Items = EntitlementService.Instance.GetEntitlementsByMessageId(myContext.TransactionId, Cookies);
			}
			return Items;
		}
		public string Cookies { get; set; }
		public static int EstoreNavigationTimeoutInterval
		{
			get
			{
				// Timeout is configurable over config.
				int defaultTimeout = 90;
				try
				{
					// Any exception while reading the configuration, not only a missing key, falls
					// back to the 90 default.
					return ConfigManager.Instance.GetConfiguration(ConfigConst.WntaConfiguration).GetInteger("Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.EStoreNavigationTimeoutKey", defaultTimeout);
				}
				catch
				{
					return defaultTimeout;
				}
			}
		}
		internal static string StateFormsetId(string mctCode)
		{
			// Returns an empty string when the tax data service cannot be resolved; otherwise it
			// returns the service's mapping of the mct code.
			var formsetId = "";
			var taxData = Factory.Ioc.TryResolve<ITaxDataModelService>();
			if (taxData != null)
			{
				formsetId = taxData.GetFormsetInfoMapValue("mct", mctCode, "tpsFormsetId");
			}

			return formsetId;
		}
		internal static bool IsStatePurchase(IList<ICommerceItem> items)
		{
			if (items == null)
			{
				return false;
			}
			// Reduces the items to their distinct product types. Example: [State, State] becomes
			// {State} and matches; [State, Upgrade] has two types and does not. The following
			// predicates use the same reduction.
			List<ProductType> productList = items.Select(productType => productType.GetProductType).Distinct().ToList();
			if (productList.Count == 1 && productList.Contains(ProductType.State))
			{
				return true;
			}
			return false;
		}
		internal static bool IsProductUpgrade(IList<ICommerceItem> items)
		{
			if (items == null)
			{
				return false;
			}
			List<ProductType> productList = items.Select(productType => productType.GetProductType).Distinct().ToList();
			if (productList.Count == 1 && productList.Contains(ProductType.Upgrade))
			{
				return true;
			}
			return false;
		}
		internal static bool IsStateEfile(IList<ICommerceItem> items)
		{
			if (items == null)
			{
				return false;
			}
			List<ProductType> productList = items.Select(productType => productType.GetProductType).Distinct().ToList();
			// Matches only the StateEFileDocDefault type. Items of StateEFileDocIndependent type
			// do not count here.
			if (productList.Count == 1 && productList.Contains(ProductType.StateEFileDocDefault))
			{
				return true;
			}
			return false;
		}
		internal static bool IsTTLive(IList<ICommerceItem> items)
		{
			if (items == null)
			{
				return false;
			}
			List<ProductType> productList = items.Select(productType => productType.GetProductType).Distinct().ToList();
			if (productList.Count == 1 && productList.Contains(ProductType.TTLive))
			{
				return true;
			}
			return false;
		}
		internal static bool IsAuditDefense(IList<ICommerceItem> items)
		{
			if (items == null)
			{
				return false;
			}
			List<ProductType> productList = items.Select(productType => productType.GetProductType).Distinct().ToList();
			if (productList.Count == 1 && productList.Contains(ProductType.AuditDefense))
			{
				return true;
			}
			return false;
		}
		internal static bool IsStateEfileAndAuditDefense(IList<ICommerceItem> items)
		{
			if (items == null)
			{
				return false;
			}
			List<ProductType> productList = items.Select(productType => productType.GetProductType).Distinct().ToList();
			// Needs exactly these two distinct types. Adding any third product type makes it
			// false.
			if (productList.Count == 2 && productList.Contains(ProductType.StateEFileDocDefault) && productList.Contains(ProductType.AuditDefense))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Starts empty and is changed only through non-null EditionTitle assignments.
		/// </summary>
		private static string myEditionTitle = "";
	}
}
