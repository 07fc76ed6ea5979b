using System;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Threading;

namespace Intuit.Jalrato.Foundations.Portability.Threading {
	/******************************************************************************/

	/// <summary> Lets we instantiate any of the references in this class.
	/// 
	/// Since these are '.NET specific' there is no JDK defined constant.
	/// </summary>
	internal class SpcfThreadState {
		/// <summary>
		/// Four fixed states with ids 1 to 4. No Equals override exists, so states compare by
		/// reference, and Parse hands back these shared instances.
		/// </summary>
		public readonly static SpcfThreadState Initialized = new SpcfThreadState(1, "Initialized"); 
		public readonly static SpcfThreadState Running = new SpcfThreadState(2, "Running"); 
		public readonly static SpcfThreadState Terminated = new SpcfThreadState(3, "Terminated"); 
		public readonly static SpcfThreadState Wait = new SpcfThreadState(4, "Wait");
		
		private int mId; 
		private System.String mName;

		/// <summary> Creates a SpcfThreadState object.
		/// 
		/// </summary>
		/// <param name="id">          identifier
		/// 
		/// </param>
		/// <param name="name">        Thread state name
		/// 
		/// </param>
		private SpcfThreadState(int id, System.String name) {
			this.Id = id;
			this.Name = name;
		}
		
		/// <summary> Parse SpcfThreadState using an String.
		/// 
		/// </summary>
		/// <param name="val">         An String equal to 'Initialized', 'Running',
		/// 'Terminated' or 'Wait'
		/// </param>
		/// <returns> SpcfThreadState
		/// 
		/// </returns>
		public static SpcfThreadState Parse(System.String val) {
			// The validator rejects null before ToLower runs. "RUNNING" and "running" both give
			// Running, and any other name gives null.
			SpcfParamValidator.CheckIsNotNull(val, "val");
			string lowerCaseVal = val.ToLower();
			if (lowerCaseVal.Equals("initialized")) {
				return Initialized;
			} else if (lowerCaseVal.Equals("running")) {
				return Running;
			} else if (lowerCaseVal.Equals("terminated")) {
				return Terminated;
			} else if (lowerCaseVal.Equals("wait")) {
				return Wait;
			} else {
				return null;
			}
		}
		
		/// <summary> Returns the string representation of the SpcfThreadState.
		/// 
		/// </summary>
		/// <returns> name of SpcfThreadState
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
