/*
 * Holds one pair of strings, set by the constructor and replaceable through its two properties.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
	using System.ComponentModel;
	using System.Runtime.InteropServices;

    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class BindingField
	{
		private string mName;
		private string mValue;

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public string Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		#region Constructors
		/// <summary>
		/// Neither argument is checked, so a null name or value is stored as given.
		/// </summary>
		public BindingField(string name, string value)
		{
			mName = name;
			mValue = value;
		}

		#endregion //Constructors
	}
}
