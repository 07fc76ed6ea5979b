using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlType(Namespace="http://cavview.example/Wte/CavView")]
	[XmlRoot(Namespace="http://cavview.example/Wte/CavView", IsNullable=true)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavStyle : CavProperties
	{
		private bool hasStatesField;
		private CavState[] statesField;

		public bool HasStates
		{
			get { return hasStatesField; }
			set { hasStatesField = value; }
		}

		public CavState[] States
		{
			get { return statesField; }
			set { statesField = value; }
		}
	}
}
