/*
 * Event data that names a flow to start. The value is set in the constructor but can be changed
 * later.
 */
using System;

namespace Intuit.Dalvevik.Wte.Kernel.Core
{
	public class EasyStepStartFlowEventArgs : EventArgs
	{
		string myFlow;

		public string Flow
		{
			get { return myFlow; }
			set { myFlow = value; }
		}

        public EasyStepStartFlowEventArgs(string flow)
		{
			Flow = flow;
		}
	}
}
