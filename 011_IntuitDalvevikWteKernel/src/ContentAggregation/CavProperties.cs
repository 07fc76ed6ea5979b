using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlInclude(typeof(CavStyle))]
	[XmlInclude(typeof(CavState))]
	[XmlType(Namespace="http://cavview.example/Wte/CavView")]
	[XmlRoot(Namespace="http://cavview.example/Wte/CavView", IsNullable=true)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavProperties
	{
		private bool hasCategoriesField;
		private bool hasWidthField;
		private string nameField;
		private string widthField;
		private CavStyleCategory[] categoryListField;

		public bool HasCategories
		{
			get { return hasCategoriesField; }
			set { hasCategoriesField = value; }
		}

		public bool HasWidth
		{
			get { return hasWidthField; }
			set { hasWidthField = value; }
		}

		public string Name
		{
			get { return nameField; }
			set { nameField = value; }
		}

		public string Width
		{
			get { return widthField; }
			set { widthField = value; }
		}

		public CavStyleCategory[] CategoryList
		{
			get { return categoryListField; }
			set { categoryListField = value; }
		}
	}
}
