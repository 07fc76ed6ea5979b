using System;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Base of the wizard's pages. WizardForm asks the shown page whether it may be left
	/// (OnKillActive), whether it may be shown (OnSetActive), and which page comes next or back;
	/// an empty page name means the next or previous page in order.
	/// </summary>
	public class WizardPage : UserControl
	{
		protected WizardButton mEnabledButtons = WizardButton.Back | WizardButton.Next;
		private string mDefaultNextPage = "";
		private string mDefaultBackPage = "";

		public WizardPage()
		{
		}

		/// <summary>
		/// Reads the optional NextPage and BackPage names of a Page element.
		/// </summary>
		public WizardPage(XmlElement element)
		{
			XmlNode node = element.SelectSingleNode("NextPage");
			if (node != null)
				mDefaultNextPage = node.InnerText;
			node = element.SelectSingleNode("BackPage");
			if (node != null)
				mDefaultBackPage = node.InnerText;
		}

		/// <summary>
		/// Creates the page that a Page element names in its Type attribute: a class name of the
		/// Derived pages or a full type name.
		/// </summary>
		public static WizardPage CreateWizardPage(XmlNode node)
		{
			XmlElement element = (XmlElement) node;
			string typeName = element.GetAttribute("Type");
			Type type = typeof(WizardPage).Assembly.GetType(typeName)
				?? typeof(WizardPage).Assembly.GetType(typeof(WizardPage).Namespace + ".Derived." + typeName);
			if (type == null || !typeof(WizardPage).IsAssignableFrom(type))
				throw new ArgumentException("Unknown wizard page type: " + typeName);
			return (WizardPage) Activator.CreateInstance(type, new object[] { element });
		}

		public string DefaultNextPage
		{
			get { return mDefaultNextPage; }
			set { mDefaultNextPage = value; }
		}

		public string DefaultBackPage
		{
			get { return mDefaultBackPage; }
			set { mDefaultBackPage = value; }
		}

		internal WizardForm Wizard
		{
			get { return (WizardForm) this.Parent; }
		}

		internal protected virtual bool OnSetActive()
		{
			Wizard.SetWizardButtons(mEnabledButtons);
			return true;
		}

		internal protected virtual bool OnKillActive()
		{
			return true;
		}

		internal protected virtual string OnWizardNext()
		{
			return mDefaultNextPage;
		}

		internal protected virtual string OnWizardBack()
		{
			return mDefaultBackPage;
		}
	}
}
