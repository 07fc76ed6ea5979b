/*
 * Holds one option as three strings (display value, id and storage value), set together by the
 * constructor and each replaceable later through its setter.
 */
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data
{
	public class CavOptionContext
	{
		private string myDisplayValue;
		private string myId;
		private string myStorageValue;

		/// <summary>
		/// No argument is checked, so null or empty strings are stored as given.
		/// </summary>
		public CavOptionContext(string displayVal, string id, string storageVal)
		{
			DisplayValue = displayVal;
			Id = id;
			StorageValue = storageVal;
		}

		public string DisplayValue
		{
			get { return myDisplayValue; }
			set { myDisplayValue = value; }
		}

		public string Id
		{
			get { return myId; }
			set { myId = value; }
		}

		public string StorageValue
		{
			get { return myStorageValue; }
			set { myStorageValue = value; }
		}
	}
}
