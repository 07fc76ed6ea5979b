using System;
using System.Xml;
using System.Collections;
using System.Globalization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
	/// <summary>
	/// Defines a set of binding fields for an offering.
	/// </summary>
	public sealed class BindingFields : IEnumerable
	{
		#region private variables

		/// <summary>
		/// The sorted list of binding fields.
		/// </summary>
		private SortedList mBindingFieldSortedList = new SortedList();

		#endregion
		#region public methods

		/// <summary>
		/// The binding field count.
		/// </summary>
		public int GetBindingFieldCount()
		{
			return mBindingFieldSortedList.Count;
		}

		/// <summary>
		/// Check to see if the specified binding field is in the list.
		/// </summary>
		/// <param name="name">The binding field ot check.</param>
		/// <returns>The binding field key/value.</returns>
		private BindingField GetBindingField(string name)
		{
			// Keys are stored in lower case with the invariant culture, so lookups ignore case and
			// do not depend on the current culture.
			string searchKey = name.ToLower(CultureInfo.InvariantCulture);

			return (BindingField)mBindingFieldSortedList[searchKey];
		}

		/// <summary>
		/// Add a binding field to the list of binding fields.
		/// </summary>
		/// <param name="bindingField">The binding field to add.</param>
		private void SetBindingField(BindingField bindingField)
		{
			string searchKey = bindingField.Name.ToLower(CultureInfo.InvariantCulture);
			
			// Remove the binding field if it already exists in the list.
			mBindingFieldSortedList.Remove(searchKey);

			// Add the binding field to the list.
			mBindingFieldSortedList[searchKey] = bindingField;			
		}
		internal void AddBindingFields(XmlElement element)
		{
			foreach (XmlNode xmlNode in element.ChildNodes)
			{
				// Only child elements become fields; text, comments and other node types are
				// ignored, and each element's text is stored as its value.
				if( xmlNode is XmlElement)
				{
					BindingField bindingField = new BindingField(xmlNode.Name, xmlNode.InnerText);
					SetBindingField(bindingField);
				}
			}
		}
		#endregion
		#region properties

		/// <summary>
		/// The BindingField representing the bought units.
		/// </summary>
		public BindingField BoughtUnits
		{
			get	
			{
				// The named unit properties return null when the field is absent from the list.
				return GetBindingField("BoughtUnits");
			}
		}

		/// <summary>
		/// The BindingField representing the activatable units.
		/// </summary>
		public BindingField ActivatableUnits
		{
			get	
			{
				return GetBindingField("ActivatableUnits");
			}
		}

		/// <summary>
		/// The BindingField representing the activated units.
		/// </summary>
		public BindingField ActivatedUnits
		{
			get	
			{
				return GetBindingField("ActivatedUnits");
			}
		}

		/// <summary>
		/// The BindingField representing the binding state.
		/// </summary>
		public BindingField EntitlementState
		{
			get	
			{
				return GetBindingField("EntitlementState");
			}
		}

		/// <summary>
		/// Allows accessing individual binding fields by index.
		/// </summary>
		public object this[int idx] 
		{
			get 
			{
				// Indexes follow the sorted order of the lower-cased names, not the order the
				// elements appeared in the XML.
				if (idx > -1 && idx < mBindingFieldSortedList.Count) 
				{
					return mBindingFieldSortedList.GetByIndex(idx);
				} 
				else 
				{
					throw new Exception("Invalid parameters");
				}
			}
		}
		#endregion
		#region implementation of IEnumerable

		/// <summary>
		/// Get the binding fields so they can be enumerated.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return new BindingFieldsEnumerator(this);
		}
		#endregion
		#region private classes

		/// <summary>
		/// The dynamic enumerator for the list of binding fields.
		/// </summary>
		private class BindingFieldsEnumerator : IEnumerator
		{
			#region private variables

			/// <summary>
			/// The binding fields.
			/// </summary>
			private BindingFields mBindingFields;

			/// <summary>
			/// The index the enumerator is currently on.
			/// </summary>
			int index;

			#endregion
			#region constructors
			
			/// <summary>
			/// The binding fieldss enumerator constructor.
			/// </summary>
			/// <param name="bindingFields">The binding fields to enumerate.</param>
			public BindingFieldsEnumerator(BindingFields bindingFields)
			{
				mBindingFields = bindingFields;
				index = -1;
			}
			#endregion
			#region implementation of IEnumerator

			/// <summary>
			/// Determine whether or not there are mroe items.
			/// </summary>
			/// <returns>True if there are more items to enumerate.</returns>
			public bool MoveNext()
			{
				index ++;
				// The count is read on every step, so fields added while enumerating are picked up
				// instead of raising an error.
				if (index >= mBindingFields.GetBindingFieldCount())
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Resets the enumerator.
			/// </summary>
			public void Reset()
			{
				index = -1;
			}

			/// <summary>
			/// The current binding field.
			/// </summary>
			public object Current
			{
				get
				{
					return mBindingFields[index];
				}
			}
			#endregion
		}
		#endregion
	}
}
