using System.Windows.Forms;
using Intuit.SharedServices.SupportAssistant.Derived;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for SupportAssistantManager.
	/// </summary>
	public class SupportAssistantManager
	{
		/// <summary>
		/// Holds no state; each method only forwards to a static
		/// SupportAssistantWizard.LaunchWizard overload.
		/// </summary>
		public SupportAssistantManager()
		{
		}
		/// <summary>
		/// To create the wizard to your needs you can pass in customizations in the form of 
		/// xml. Please read the document that comes with this component to know more about
		/// customization features.
		/// <example>Usage :
		/// <code>
		/// // Launches the wizard based on the customized user interface.
		/// YourWizardManager.LaunchCustomizedWizard(this, report, xml);
		/// // Launches the wizard based on the default interface.
		/// YourWizardManager.LaunchDefaultWizard(this);
		/// </code>
		/// </example>
		/// </summary>
		/// <param name="xml">XML document represented as an string.</param>
		/// <param name="owner">typically this will be your windows form.</param>
		/// <param name="report">the report to be filled in and sent.</param>
		public void LaunchCustomizedWizard(IWin32Window owner, Report report, string xml)
		{
			SupportAssistantWizard.LaunchWizard(owner, report, xml);
		}
		/// <summary>
		/// Same as the overload above, but with no customization xml.
		/// </summary>
		public void LaunchCustomizedWizard(IWin32Window owner, Report report)
		{
			SupportAssistantWizard.LaunchWizard(owner, report);
		}
		/// <summary>
		/// Only the owner window is passed, with no report and no xml.
		/// </summary>
		public void LaunchDefaultWizard(IWin32Window owner)
		{
			SupportAssistantWizard.LaunchWizard(owner);
		}
	}
}
