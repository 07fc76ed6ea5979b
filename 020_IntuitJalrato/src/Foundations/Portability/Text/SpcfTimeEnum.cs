using System;
using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.PortabilitySpecific;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;

namespace Intuit.Jalrato.Foundations.Portability.Text {
	/*************************************************************************/

	/// <summary> 
	/// This class is for Not Available in .NET framework
	/// </summary>
	internal class SpcfTimeEnum {
		/// <summary>
		/// These are shared instances, and Parse returns the same objects, so comparing by
		/// reference works. Their ids are 1 and 2.
		/// </summary>
		public readonly static SpcfTimeEnum ShortFormat = new SpcfTimeEnum(1, "ShortFormat"); 
		public readonly static SpcfTimeEnum LongFormat = new SpcfTimeEnum(2, "LongFormat"); 

		private int mId; 
		private string mName; 

		/// <summary> Creates a SpcfTimeEnum object.
		/// 
		/// </summary>
		/// <param name="id">          identifier
		/// 
		/// </param>
		/// <param name="name">        time enum name
		/// 
		/// </param>
		private SpcfTimeEnum(int id, string name) {
			Id = id;
			Name = name;
		}

		/*
		* Returns the SpcfTimeEnum object with the specified name.
		* Returns null when the specified name is not found.
		* 
		* @param val The name for the mode.
		*/
		public static SpcfTimeEnum Parse(string val) {
			// Matching ignores case, so "SHORTFORMAT" and "ShortFormat" both give ShortFormat. val
			// must not be null, and an unknown name gives null.
			string lowerCaseVal = val.ToLower();
			if (lowerCaseVal.Equals("shortformat")) {
				return ShortFormat;
			} 
			else if (lowerCaseVal.Equals("longformat")) {
				return LongFormat;
			} 
			else {
				return null;
			}
		}

		/// <summary> Returns the string representation of the SpcfTimeEnum.
		/// 
		/// </summary>
		/// <returns> name of time enum
		/// </returns>
		public override string ToString() {
			return Name;
		}

		public virtual int Id {
			get {
				return mId;
			}
			private set {
				this.mId = value;
			}
		}

		public virtual string Name {
			get {
				return mName;
			}
			private set {
				this.mName = value;
			}
		}
		
	}
}
