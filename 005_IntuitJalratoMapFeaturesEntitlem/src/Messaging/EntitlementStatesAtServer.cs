/*
 * Holds the offering-code and state pairs parsed from an EntitlementStates XML element and answers
 * lookups over them. Each call to LoadXml appends one pair per EntitlementStatePair child without
 * clearing earlier entries, so loading twice duplicates pairs. A state counts as enabled only when
 * it equals "Enabled" exactly, with case-sensitive ordinal comparison.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class EntitlementStatesAtServer
	{
		/// <summary>
		/// The list is untyped. Every element is an EntitlementStatePair added by LoadXml, and the
		/// lookups rely on that when they cast.
		/// </summary>
		private ArrayList mEntitlementStateArrayList = new ArrayList();
		internal EntitlementStatesAtServer() {}

		internal int GetEntitlementCount()
		{
			return mEntitlementStateArrayList.Count;
		}

		internal bool IsEntitlementEnabledAtServer(string offeringCode)
		{
			// Linear scan that stops at the first pair with a matching code, so with duplicate
			// codes the earliest pair decides. An unknown code throws rather than returning false.
			for (int i = 0; i < mEntitlementStateArrayList.Count; i++)
			{
				EntitlementStatePair entitlementStatePair = (EntitlementStatePair)(mEntitlementStateArrayList[i]);
				if (entitlementStatePair.OfferingCode.Equals(offeringCode))
				{
					if(entitlementStatePair.EntitlementState.Equals("Enabled"))
						return true;
					else
						return false;
				}
			}
			throw new ApplicationException("Entitlement not found");
		}

		internal string[] GetEnabledEntitlements()
		{
			ArrayList enabledEntitlements = new ArrayList();

			// Duplicate enabled codes appear once for each pair that holds them.
			for (int i = 0; i < mEntitlementStateArrayList.Count; i++)
			{
				EntitlementStatePair entitlementStatePair = (EntitlementStatePair)(mEntitlementStateArrayList[i]);
				if (entitlementStatePair.EntitlementState.Equals("Enabled"))
					enabledEntitlements.Add(entitlementStatePair.OfferingCode);
				
			}

			// The typed overload returns a string array. When no pair is enabled, the result is
			// empty, not null.
			return (string[]) enabledEntitlements.ToArray(typeof(string));
		}



		internal void LoadXml(XmlElement element)
		{
			if (element.Name == "EntitlementStates")
			{
				foreach (XmlNode childNode in element.ChildNodes)
				{
					// Unlike BindingFields, any other child throws. That includes whitespace or
					// comment nodes if the document keeps them.
					if (childNode.Name == "EntitlementStatePair")
					{
                        Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway.EntitlementStatePair entitlementStatePair = new Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway.EntitlementStatePair();

						// Children other than OfferingCode and EntitlementState are ignored. A
						// missing child leaves that member at the new pair's default.
						foreach (XmlNode entitlementStatePairNode in childNode.ChildNodes)
						{
							if(entitlementStatePairNode.Name == "OfferingCode")
							{
								entitlementStatePair.OfferingCode = entitlementStatePairNode.InnerText;
							}
                            else if(entitlementStatePairNode.Name == "EntitlementState")
							{
								entitlementStatePair.EntitlementState = entitlementStatePairNode.InnerText;
							}
						}

						mEntitlementStateArrayList.Add(entitlementStatePair);
					}
					else
					{
						throw new ApplicationException("Unknown node: " + childNode.Name);
					}

				}
			}
			else
			{
				throw new ApplicationException("Unexpected node: " + element.Name);
			}
		}

	}
}
