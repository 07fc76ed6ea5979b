using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavControl : CavElement
	{
		private CavBounds boundsField;
		private string verticalAlignmentField;
		private string horizontalAlignmentField;
		private bool enabledField;
		private bool readOnlyField;
		private ActionType actionTypeField;
		private string actionValueField;
		private string imageIdField;
		private CavStyle styleField;
		private CavStyledNode styledTextField;
		private string fieldField;
		private string valueField;
		private CavValidation validationField;
		private bool hasOptionsField;
		private CavOption[] optionsField;
		private string addressField;

		public CavBounds Bounds
		{
			get { return boundsField; }
			set { boundsField = value; }
		}

		public string VerticalAlignment
		{
			get { return verticalAlignmentField; }
			set { verticalAlignmentField = value; }
		}

		public string HorizontalAlignment
		{
			get { return horizontalAlignmentField; }
			set { horizontalAlignmentField = value; }
		}

		public bool Enabled
		{
			get { return enabledField; }
			set { enabledField = value; }
		}

		public bool ReadOnly
		{
			get { return readOnlyField; }
			set { readOnlyField = value; }
		}

		public ActionType ActionType
		{
			get { return actionTypeField; }
			set { actionTypeField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string ActionValue
		{
			get { return actionValueField; }
			set { actionValueField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string ImageId
		{
			get { return imageIdField; }
			set { imageIdField = value; }
		}

		[XmlElement(IsNullable = true)]
		public CavStyle Style
		{
			get { return styleField; }
			set { styleField = value; }
		}

		[XmlElement(IsNullable = true)]
		public CavStyledNode StyledText
		{
			get { return styledTextField; }
			set { styledTextField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string Field
		{
			get { return fieldField; }
			set { fieldField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string Value
		{
			get { return valueField; }
			set { valueField = value; }
		}

		[XmlElement(IsNullable = true)]
		public CavValidation Validation
		{
			get { return validationField; }
			set { validationField = value; }
		}

		public bool HasOptions
		{
			get { return hasOptionsField; }
			set { hasOptionsField = value; }
		}

		[XmlArray(IsNullable = true)]
		[XmlArrayItem("Option", IsNullable = false)]
		public CavOption[] Options
		{
			get { return optionsField; }
			set { optionsField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string Address
		{
			get { return addressField; }
			set { addressField = value; }
		}
	}
}
