using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlInclude(typeof(CavSubView))]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[XmlRoot(Namespace = "http://cavview.example/Wte/CavView", IsNullable = false)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavView : CavElement
	{
		private string defaultControlIdField;
		private int gridHeightField;
		private int gridWidthField;
		private int childrenCountField;
		private CavControl[] controlsField;
		private CavSubView[] subViewsField;
		private CavColumn[] columnsField;
		private CavViewType viewTypeField;

		[XmlElement(IsNullable = true)]
		public string DefaultControlId
		{
			get { return defaultControlIdField; }
			set { defaultControlIdField = value; }
		}

		public int GridHeight
		{
			get { return gridHeightField; }
			set { gridHeightField = value; }
		}

		public int GridWidth
		{
			get { return gridWidthField; }
			set { gridWidthField = value; }
		}

		public int ChildrenCount
		{
			get { return childrenCountField; }
			set { childrenCountField = value; }
		}

		[XmlElement("Controls")]
		public CavControl[] Controls
		{
			get { return controlsField; }
			set { controlsField = value; }
		}

		[XmlElement("SubViews")]
		public CavSubView[] SubViews
		{
			get { return subViewsField; }
			set { subViewsField = value; }
		}

		[XmlElement("Columns")]
		public CavColumn[] Columns
		{
			get { return columnsField; }
			set { columnsField = value; }
		}

		public CavViewType ViewType
		{
			get { return viewTypeField; }
			set { viewTypeField = value; }
		}
	}
}
