using System;
using System.Collections;
using System.Reflection;

namespace Intuit.SharedServices.SupportAssistant
{
	internal class AssemblyDetails
	{
		public string name = "";

		private AssemblyTitleAttribute assemblyTitleAttribute;
		public AssemblyTitleAttribute AssemblyTitle
		{
			get
			{
				return assemblyTitleAttribute;
			}
			set
			{
				assemblyTitleAttribute = value;
			}
		}

		public string Title
		{
			get
			{
				// A null field means the assembly carried no AssemblyTitleAttribute; the same rule
				// holds for every string property below.
				if(assemblyTitleAttribute == null)
				{
					return "";
				}
				return assemblyTitleAttribute.Title;
			}
		}

		private AssemblyDescriptionAttribute assemblyDescriptionAttribute;
		public AssemblyDescriptionAttribute AssemblyDescription
		{
			get
			{
				return assemblyDescriptionAttribute;
			}
			set
			{
				assemblyDescriptionAttribute = value;
			}
		}

		public string Description
		{
			get
			{
				if(assemblyDescriptionAttribute == null)
				{
					return "";
				}
				return assemblyDescriptionAttribute.Description;
			}
		}

		private AssemblyConfigurationAttribute assemblyConfigurationAttribute;
		public AssemblyConfigurationAttribute AssemblyConfiguration
		{
			get
			{
				return assemblyConfigurationAttribute;} 
			set
			{
				assemblyConfigurationAttribute = value;}
		}

		public string Configuration
		{
			get
			{
				if(assemblyConfigurationAttribute == null)
				{return "";}
				return assemblyConfigurationAttribute.Configuration;}
		}

		private AssemblyCompanyAttribute assemblyCompanyAttribute;
		public AssemblyCompanyAttribute AssemblyCompany
		{
			get
			{return assemblyCompanyAttribute;} 
			set
			{assemblyCompanyAttribute = value;}
		}

		public string Company
		{
			get
			{
				if(assemblyCompanyAttribute == null)
				{return "";}
				return assemblyCompanyAttribute.Company;}
		}

		private AssemblyProductAttribute assemblyProductAttribute;
		public AssemblyProductAttribute AssemblyProduct
		{
			get
			{return assemblyProductAttribute;} 
			set
			{assemblyProductAttribute = value;}
		}

		public string Product
		{
			get
			{
				if(assemblyProductAttribute == null)
				{return "";}
				return assemblyProductAttribute.Product;}
		}

		private AssemblyCopyrightAttribute assemblyCopyrightAttribute;
		public AssemblyCopyrightAttribute AssemblyCopyright
		{
			get
			{return assemblyCopyrightAttribute;} 
			set
			{assemblyCopyrightAttribute = value;}
		}

		public string Copyright
		{
			get
			{
				if(assemblyCopyrightAttribute == null)
				{return "";}
				return assemblyCopyrightAttribute.Copyright;}
		}

		private AssemblyTrademarkAttribute assemblyTrademarkAttribute;
		public AssemblyTrademarkAttribute AssemblyTrademark
		{
			get
			{return assemblyTrademarkAttribute;} 
			set
			{assemblyTrademarkAttribute = value;}
		}

		public string Trademark
		{
			get
			{
				if(assemblyTrademarkAttribute == null)
				{return "";}
				return assemblyTrademarkAttribute.Trademark;}
		}

		string version = "";
		public string Name
		{
			get { return name; } 
			set { name = value; }
		}

		public string Version
		{
			get
			{return version;} 
			set
			{version = value;}
		}

		Hashtable dependencies = new Hashtable();

		public AssemblyDetails(Assembly assembly)
		{
			// GetName() builds a new AssemblyName on each call, so it is called twice here, once
			// for the name and once for the version.
			Name = assembly.GetName().Name;
			Version = assembly.GetName().Version.ToString();

			// GetType() is the runtime type, so public properties declared on a subclass would
			// also be candidates for matching.
			PropertyInfo [] propertyInfo = GetType().GetProperties();
			// This returns every attribute on the assembly, whatever its type; attributes with no
			// property of the same type are ignored by LoadAttribute.
			object[] customAttributes = assembly.GetCustomAttributes(false);

			foreach(Attribute attribute in customAttributes)
			{
				LoadAttribute(attribute, propertyInfo);
			}
		}

		private void LoadAttribute(Attribute attribute, PropertyInfo [] propertyInfo)
		{
			foreach(PropertyInfo info in propertyInfo)
			{
				// The match needs exact type equality, so an attribute derived from
				// AssemblyTitleAttribute would not fill AssemblyTitle; the string properties never
				// match because no attribute is a string.
				if(info.PropertyType == attribute.GetType())
				{
					// The null argument is the index list, which a non-indexed property takes; the
					// call runs the property's setter, which stores into the backing field.
					info.SetValue(this, attribute, null);
				}
			}
		}
	}
}
