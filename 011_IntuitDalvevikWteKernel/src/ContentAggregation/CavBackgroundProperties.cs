using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[XmlRoot(Namespace = "http://cavview.example/Wte/CavView", IsNullable = true)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavBackgroundProperties : CavStyleCategory
	{
		private bool hasColorField;
		private bool hasImageField;
		private bool hasPositionField;
		private bool hasRepeatDirectionField;
		private string colorField;
		private string imageField;
		private string positionField;
		private CavDirection repeatDirectionField;

		public bool HasColor
		{
			get { return hasColorField; }
			set { hasColorField = value; }
		}

		public bool HasImage
		{
			get { return hasImageField; }
			set { hasImageField = value; }
		}

		public bool HasPosition
		{
			get { return hasPositionField; }
			set { hasPositionField = value; }
		}

		public bool HasRepeatDirection
		{
			get { return hasRepeatDirectionField; }
			set { hasRepeatDirectionField = value; }
		}

		public string Color
		{
			get { return colorField; }
			set { colorField = value; }
		}

		public string Image
		{
			get { return imageField; }
			set { imageField = value; }
		}

		public string Position
		{
			get { return positionField; }
			set { positionField = value; }
		}

		public CavDirection RepeatDirection
		{
			get { return repeatDirectionField; }
			set { repeatDirectionField = value; }
		}
	}
}
