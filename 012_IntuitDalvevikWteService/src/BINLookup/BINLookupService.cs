/*
 * Tokenizes a balance-due credit card, runs a SOAP card lookup for it, and writes program
 * participation flags into the tax data model. Start registers BinLookupStep as the handler for
 * the "BINLookupRequest" generic step. That step tokenizes the card held by the filing interop,
 * publishes a tokenization metrics event, and on success calls BinLookup with the token and the
 * BalDueCCProgram names. BinLookup repeats SingleBinLookup only for Visa-looking values and passes
 * the result to PersistResponse. The WEBPMT field on form FEFHDSUM is set to "1" on success and
 * "0" when tokenization fails.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Outline;
using GeneratedSoapClient;
using Intuit.Dalvevik.Map.Factory;
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.BINLookup
{
	public class BINLookupService : IBINLookupService
	{
		/// <summary>
		/// Configuration key for the number of lookup attempts; GetTryCount reads it and falls back
		/// to myDefalultTries (1).
		/// </summary>
		public const string BINLookupTriesConfigKey = "Intuit.Dalvevik.Wte.Service.BINLookup.BINLookupService.BINLookupTries";

		private readonly string myBINLookupEndpointKey = "Endpoint.BINLookup";
		private readonly int myDefalultTries = 1;
		private const string DebugModeKey = "Intuit.Dalvevik.Wte.Service.BINLookup.BINLookupService.DebugMode";

		private static IBINLookupService myInstance;
		/// <summary>
		/// Created lazily on first read; the internal setter lets code in this assembly swap in
		/// another implementation.
		/// </summary>
		public static IBINLookupService Instance
		{
			get
			{
				if (myInstance == null)
				{
					myInstance = new BINLookupService();
				}

				return myInstance;
			}
			internal set { myInstance = value; }
		}

		public void Start()
		{
			// If no IGenericActions is registered, nothing is hooked up and BinLookupStep is never
			// reached through this path.
			var ga = Ioc.TryResolve<IGenericActions>();
			if (ga != null)
			{
				ga.AddStepHandler("BINLookupRequest", BinLookupStep);
			}
		}

		public GenericStepResult BinLookupStep(Dictionary<string, string> kvps)
		{
			GenericStepResult toReturn = new GenericStepResult();

			IElectronicFilingInterop mIEF = Ioc.TryResolve<IElectronicFilingInterop>();
			ITaxDataModelService mService = Ioc.TryResolve<ITaxDataModelService>();

			// When either service is missing, the step does nothing and returns a fresh
			// GenericStepResult.
			if (mIEF != null && mService != null)
			{
				ITokenizeCreditCard mTokenizeCreditCard = Ioc.Resolve<ITokenizeCreditCard>();
				SecureString data = SecureStringHandler.ConvertStringToSecureString(mIEF.BalanceDueCreditCardNumber);
				// A value that is already a token skips tokenization and lookup entirely and only
				// sets WEBPMT to "1".
				if (!mTokenizeCreditCard.IsToken(data))
				{
					TokenResult response = mTokenizeCreditCard.TokenizeCard(data);
					if (!string.IsNullOrEmpty(response.Token))
					{
						var ccInfoList = new List<CreditCardInfo>();
						var ccWithToken = new CreditCardInfo
						{
							CreditCard = SecureStringHandler.ConvertSecureStringToString(data),
							Token = response.Token
						};
						ccInfoList.Add(ccWithToken);
						mIEF.CreditCardList = ccInfoList;
						// The card-number SecureString is disposed here and replaced by the token,
						// so the final Dispose releases the token rather than the card number.
						if (data != null)
						{
							data.Dispose();
						}

						data = SecureStringHandler.ConvertStringToSecureString(response.Token);
					}

					// The metrics event carries Outcome plus, on failure, the tokenizer's Error
					// text.
					var proeprties = new Dictionary<string, string>();
					if (string.IsNullOrEmpty(response.Token))
					{
						proeprties["Outcome"] = "Failure";
						proeprties["Error"] = response.Error;
					}
					else
					{
						proeprties["Outcome"] = "Success";
					}

					ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this,
						new MetricsAggregatorEventArgs("Tokenization", proeprties));

					if (string.IsNullOrEmpty(response.Token))
					{
						Logger.Instance().Error("BIN Lookup Service: Tokenization failed. Error:" + response.Error);
						AlertEventArgs alertEventArgs = new AlertEventArgs("Sorry!" + "\n\nWe’ve run into a temporary glitch while running your credit card. Please try again later or, if you are in a hurry, use one of these options:" + "\n\n\t•  Pay from your checking account with direct debit" + "\n\t•  Pay by check" + "\n\nWe apologize for the inconvenience." + "\n\nThe TurboTax Support Team", MessageBoxButtons.OK, MessageBoxIcon.None);
						alertEventArgs.ShowContactUsLink = true;
						ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, alertEventArgs);

						// WEBPMT "0" and Handled = false record the failed payment step after the
						// user is shown the alert.
						mService.SetFormFieldValue("FEFHDSUM", "WEBPMT", 0, "0");
						toReturn.Handled = false;
					}
					else
					{
						// Writes one BalDueCCProgramYes entry with an empty value per program
						// before the lookup runs; PersistResponse later writes entries in the same
						// form.
						string participates = "";
						var keyValueListToPersist = new List<string>();
						List<string> programs = mService.NamedValues(FieldAddressType.InstanceId, "BalDueCCProgram");
						int stepDeep = programs.Count;
						for (int i = 0; i < stepDeep; i++)
						{
							keyValueListToPersist.Add("BalDueCCProgramYes=" + participates);
						}
						mService.SetNamedAttributeValues(keyValueListToPersist, false, true);
						BinLookup(response.Token, programs);

						mService.SetFormFieldValue("FEFHDSUM", "WEBPMT", 0, "1");
					}
				}
				else
				{
					mService.SetFormFieldValue("FEFHDSUM", "WEBPMT", 0, "1");
				}

				if (data != null)
				{
					data.Dispose();
				}
			}

			return toReturn;
		}

		/// <summary>
		/// Returns true only when some attempt produced a non-null response; any exception is
		/// logged and also yields false unless a response was already stored.
		/// </summary>
		public bool BinLookup(string numberOrToken, IList<string> programs)
		{
			XmlElement response = null;
			try
			{
				bool isVisa = IsVisa(numberOrToken);

				int tries = 0;
				int triesss = GetTryCount();

				// Only values IsVisa accepts are looked up. With a try count of 3 and responses
				// null, null, non-null, there are three calls. A count of 0 or less still makes
				// one call, because the limit is checked after each attempt.
				while (isVisa)
				{
					response = SingleBinLookup(numberOrToken, programs);
					tries++;

					if (tries >= triesss || response != null)
					{
						isVisa = false;
					}
				}

				// Runs even when no lookup was made, so a non-Visa card still gets one empty flag
				// per program.
				PersistResponse(response, programs);
			}
			catch (Exception e)
			{
				Logger.Instance().Error("Failed in BinLookup");
				Logger.Instance().Error(e);
			}
			return response != null ? true : false;
		}

		/// <summary>
		/// Returns null when no client is built, on any exception, or when the service returns no
		/// ResponseXml.
		/// </summary>
		private XmlElement SingleBinLookup(string numberOrToken, IList<string> keyValueList)
		{
			XmlElement response = null;
			try
			{
				Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, myBINLookupEndpointKey);
				CardLookupService crdLookupSvc = (CardLookupService)new SoapClientBuilder().GetSoapClient(endpoint);
				if (crdLookupSvc == null)
				{
					return null;
				}

				string transId = TransactionID;

				XmlDocument doc = new XmlDocument();
				var lookupReqElement = doc.CreateElement("CardLookupRequest");
				lookupReqElement.SetAttribute("ClientRequestId", transId);
				lookupReqElement.SetAttribute("Version", "1.0");

				var cardLookupElement = doc.CreateElement("LookupCard");
				cardLookupElement.SetAttribute("ClientReferenceId", transId);
				cardLookupElement.SetAttribute("NumberOrToken", numberOrToken);
				// One Program element per program name, each asking for details.
				foreach (var item in keyValueList)
				{
					var programElement = doc.CreateElement("Program");
					programElement.SetAttribute("Id", item);
					programElement.SetAttribute("IncludeDetails", "true");

					cardLookupElement.AppendChild(programElement);
				}

				lookupReqElement.AppendChild(cardLookupElement);

				if (DebugMode())
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("\r\n***********************\r\nBin Lookup = ");

					sb.Append("\r\nRequest:\r\n");
					// The card number or token is replaced by "****" before the request XML is
					// traced.
					sb.Append("\t RequestXML = " + (string.IsNullOrEmpty(numberOrToken) ? lookupReqElement.OuterXml : lookupReqElement.OuterXml.Replace(numberOrToken, "****")) + "\r\n");

					sb.Append("\r\n***********************");
					Logger.Instance().Trace(sb.ToString());
				}

				CardLookupResponse results = crdLookupSvc.Process(lookupReqElement);

				response = results.ResponseXml;

				if (DebugMode())
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("\r\n***********************\r\nBin Lookup = ");

					sb.Append("\r\nResponse:\r\n");
					sb.Append("\t ResponseCode = " + (results.ResponseCode != null ? results.ResponseCode : "") + "\r\n");
					sb.Append("\t ResponseMessage = " + (results.ResponseMessage != null ? results.ResponseMessage : "") + "\r\n");
					sb.Append("\t ResponeXml = " + (results.ResponseXml != null ? results.ResponseXml.ToString() : "") + "\r\n");

					sb.Append("\r\n***********************");
					Logger.Instance().Trace(sb.ToString());
				}
			}
			catch (Exception e)
			{
				Logger.Instance().Error("Failed to get BinLookup response");
				Logger.Instance().Error(e);
			}

			return response;
		}

		/// <summary>
		/// Each Program element in the response that carries a Participates attribute adds one
		/// entry: "X" when the value is "true", otherwise empty. A null response adds one empty
		/// entry per requested program instead.
		/// </summary>
		private void PersistResponse(XmlElement responseXml, IList<string> keyValueList)
		{
			ITaxDataModelService mService = Ioc.TryResolve<ITaxDataModelService>();

			if (mService != null)
			{
				var keyValueListToPersist = new List<string>();

				String yes = "X";
				String no = "";

				if (responseXml != null)
				{
					XmlNodeList programDetails = responseXml.GetElementsByTagName("Program");
					foreach (var program in programDetails)
					{
						foreach (XmlAttribute item in ((XmlNode)program).Attributes)
						{
							if (item.Name == "Participates")
							{
								keyValueListToPersist.Add("BalDueCCProgramYes=" + (item.Value == "true" ? yes : no));
							}
						}
					}
				}
				else
				{
					int stepDeep = keyValueList.Count;
					for (int i = 0; i < stepDeep; i++)
					{
						keyValueListToPersist.Add("BalDueCCProgramYes=" + no);
					}
				}

				mService.SetNamedAttributeValues(keyValueListToPersist, false, true);
			}
		}

		private String TransactionID
		{
			// Produces a new GUID with its hyphens removed, giving 32 hex characters used for both
			// ClientRequestId and ClientReferenceId.
			get { return AlphaNumericsOnly(Guid.NewGuid().ToString()); }
		}

		private String AlphaNumericsOnly(String input)
		{
			String response = String.Empty;
			if (input != null)
			{
				response = Regex.Replace(input, "[^a-zA-Z0-9]", "");
			}

			return response;
		}

		internal int GetTryCount()
		{
			// Reads the attempt count from the Wnta configuration, using the
			// BINLookupTriesConfigKey setting.
			return ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetInteger(BINLookupTriesConfigKey, myDefalultTries);
		}

		/// <summary>
		/// Null, empty, or values shorter than 3 characters are rejected. Otherwise the first
		/// character is checked for '4', or the third character when the first is '9': "4111"
		/// passes, "9x4…" passes, "5412" fails.
		/// </summary>
		internal bool IsVisa(string cardOrToken)
		{
			int minLengthLookup = 3;
			if (string.IsNullOrEmpty(cardOrToken) || cardOrToken.Length < minLengthLookup)
			{
				return false;
			}

			int index = 0;
			var nine = '9';
			var four = '4';
			if (cardOrToken[0] == nine)
			{
				index = 2;
			}

			if (cardOrToken[index] != four)
			{
				return false;
			}

			return true;
		}

		private bool DebugMode()
		{
			// Debug tracing is off unless DebugModeKey is set to true in the Wnta configuration.
			return ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(DebugModeKey, false);
		}
	}
}
