/*
 * Holds fixed activity names for performance tracking. Each constant's value is its string text,
 * which can differ from the field name; for example, TimeSpentOnTKECalc holds "TKE Calc
 * Performance".
 */
namespace Intuit.Dalvevik.Map.Logging
{
		/// <summary>
		/// PerformanceTrackingConst - component performance tracking activity
		/// and sub activity IDs.
		/// </summary>
		public static class PerformanceTrackingConst
		{
				/// <summary>
				/// These are const, so their text is copied into every assembly that reads them; an
				/// edit reaches callers only after they are rebuilt.
				/// </summary>
				public const string AppStartup = "Application Startup";
				public const string NewTaxReturn = "Start New Tax Return";
				public const string LoadTaxReturn = "Load Existing Tax Return";
				public const string CloseTaxReturn = "Close Tax Return";
				public const string SwitchToForms = "Switch To Forms Mode";
				public const string SwitchToInterview = "Switch To Interview";
				/// <summary>
				/// The TimeSpent entries name durations, while most of the others name single
				/// actions such as saving or printing.
				/// </summary>
				public const string TimeSpentOnTaxReturn = "Time Spent On Tax Return";
				public const string TimeSpentWithoutSave = "Time Spent Without Save";
				public const string SaveTaxReturn = "Save Tax Return";
				public const string PrintTaxReturn = "Print Tax Return";
				public const string TimeSpentOnFormsMode = "Time Spent On Forms Mode";
				public const string TimeSpentOnAnalysisAndAdvice = "Time Spent On Analysis and Advice";
				/// <summary>
				/// Two Fuego entries share the "Fuego Screen" prefix in their text, so matching on
				/// a prefix cannot tell them apart.
				/// </summary>
				public const string TimeSpentOnFuegoScreen = "Fuego Screen Performance";
				public const string TimeSpentOnTopicLoad = "Fuego Screen Topic Load Performance";
				public const string TimeSpentOnTKECalc = "TKE Calc Performance";
				public const string TransmitEFile = "Transmit EFile";
				public const string FIImport = "FI Import";
				public const string TransferReturn = "Transfer Return";
				public const string IDOImport = "IDO Import";
				public const string W2Upload = "W2 Upload";
				public const string CryptoUpload = "Crypto Upload";
				/// <summary>
				/// Compare against these constants rather than retyped text, because the CEF load
				/// entries are not spelled alike: "Activation CEFload" versus "SelfHelp CEF load".
				/// </summary>
				public const string ECommerceCEFload = "ECommerce CEF load";
				public const string ActivationCEFload = "Activation CEFload";
				public const string SelfHelpCEFload = "SelfHelp CEF load";
				public const string OIICEFload = "OII CEF load";
		}
}
