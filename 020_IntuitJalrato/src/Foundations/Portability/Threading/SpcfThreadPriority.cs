using System;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Threading;

namespace Intuit.Jalrato.Foundations.Portability.Threading {
	/******************************************************************************/

	/// <summary> Lets we instantiate any of the references in this class.
	/// 
	/// Since these are '.NET specific' there is no JDK defined constant.
	/// </summary>
	internal class SpcfThreadPriority {
		/// <summary>
		/// Ids rise with priority, from Minimum at 1 to Maximum at 3. There is no Equals override,
		/// so priorities compare by reference, and Parse returns these same instances.
		/// </summary>
		public readonly static SpcfThreadPriority Minimum = new SpcfThreadPriority(1, "Minimum"); 
		public readonly static SpcfThreadPriority Normal = new SpcfThreadPriority(2, "Normal"); 
		public readonly static SpcfThreadPriority Maximum = new SpcfThreadPriority(3, "Maximum"); 
		
		private int mId;
		private System.String mName;
		
		/// <summary> Creates a SpcfThreadPriority object
		/// 
		/// </summary>
		/// <param name="id">          identifier
		/// 
		/// </param>
		/// <param name="name">        description of the state
		/// 
		/// </param>
		private SpcfThreadPriority(int id, System.String name) {
			this.Id = id;
			this.Name = name;
		}
		
		/// <summary> Returns the SpcfThreadPriority object with the specified name.
		/// Returns null when the given name is not found.
		/// 
		/// </summary>
		/// <param name="val">         Name of SpcfThreadPriority to parse
		/// 
		/// </param>
		/// <returns> SpcfThreadPriority
		/// </returns>
		public static SpcfThreadPriority Parse(System.String val) {
			// The null check runs first, before ToLower would dereference val. Matching ignores
			// case, and an unknown name returns null.
			SpcfParamValidator.CheckIsNotNull(val, "val");
			string lowerCaseVal = val.ToLower();
			if (lowerCaseVal.Equals("minimum")) {
				return Minimum;
			} else if (lowerCaseVal.Equals("normal")) {
				return Normal;
			} else if (lowerCaseVal.Equals("maximum")) {
				return Maximum;
			} else {
				return null;
			}
		}
		
		/// <summary> Returns the string representation of the SpcfThreadPriority.</summary>
		/// <returns> name of the SpcfThreadPriority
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
		
		public virtual System.String Name {
			get {
				return mName;
			}
			
			private set {
				this.mName = value;
			}
		}
	}
}
