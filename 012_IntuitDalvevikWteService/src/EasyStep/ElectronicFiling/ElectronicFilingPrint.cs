using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Filing;
using System;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
	/// <summary>
	/// This class is used to determine if there is electronic filing paperwork that needs to be printed.
	/// </summary>
	public class ElectronicFilingPrint
	{
		/// <summary>
		/// The three parameters are not used; the result is the string "kEPRC_True" or
		/// "kEPRC_False", not a bool.
		/// </summary>
		public static String HasWorksheetToPrint(String param1, String param2, String param3)
		{
			String rtnValue = "kEPRC_False";
			// activate electronic filing...
			IFilingPrintInterop efInterop = Ioc.TryResolve<IFilingPrintInterop>();
			if (efInterop == null)
				return rtnValue;

			// call it...
			if (efInterop.FormsetsWithEFPaperworkToPrint.Count > 0)
				rtnValue = "kEPRC_True";

			return rtnValue;
		}

		public static String HasEFilePaperworkToPrint()
		{
			// Maps the worksheet result to "true" or an empty string for callers that test for a
			// non-empty value.
			if (HasWorksheetToPrint(String.Empty, String.Empty, String.Empty).Equals("kEPRC_False"))
			{
				return "";
			}
			else
			{
				return "true";
			}
		}
	}
}
