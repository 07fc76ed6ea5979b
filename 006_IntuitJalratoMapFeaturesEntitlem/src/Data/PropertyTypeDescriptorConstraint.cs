using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
	/// <summary>
	/// Base class for various types of possible constraints on property values.
	/// 
	/// This class contains an <c>abstract</c> method <c>Check()</c> which 
	/// must be defined in each derived class to check the constraints of 
	/// that class.
	/// </summary>
    public abstract class PropertyTypeDescriptorConstraint
	{
        /// <summary>
        /// Returns normally when the value meets the constraint and throws when it does not.
        /// </summary>
        public abstract void Check(string value);
	}

    /// <summary>
    /// Class that enforces an enumeration constraint for a control property.
    /// </summary>
    public sealed class EnumerationConstraint : PropertyTypeDescriptorConstraint
    {
        /// <summary>
        /// Parse XmlNode and adds EnumeratedValues to list.
        /// </summary>
        /// <param name="node">Top level XmlNode.</param>
        public EnumerationConstraint(XmlElement node)
        {
            // Values keep document order, and GetValues and the index accessor rely on that order.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == ENUMERATEDVALUE)
                {
                    EnumeratedValue value =
                        new EnumeratedValue((XmlElement)child);
                    mEnumeratedValues.Add(value);
                }
            }
        }

        /// <summary>
        /// Removes the EnumeratedValues from the list.
        /// </summary>
        public void ClearAllEnumeratedValues()
        {
            mEnumeratedValues.Clear();
        }

        /// <summary>
        /// Gets the number of EnumeratedValues in the list.
        /// </summary>
        /// <returns></returns>
        public int GetEnumeratedValueCount()
        {
            return mEnumeratedValues.Count;
        }

        /// <summary>
        /// Gets an EnumeratedValue from the list.
        /// </summary>
        /// <param name="index">Index of EnumeratedValue to pull from list.</param>
        /// <returns></returns>
        public EnumeratedValue GetEnumeratedValueByArrayIndex(int index)
        {
            return (EnumeratedValue)mEnumeratedValues[index];
        }

        /// <summary>
        /// Gets an EnumeratedValue from the list based upon an ID.
        /// </summary>
        /// <param name="id">ID of EnumeratedValue.</param>
        /// <returns></returns>
        public EnumeratedValue GetEnumeratedValueFromPropertyId(int id)
        {
            // If ids repeat, the first match in document order is returned.
            foreach (EnumeratedValue v in mEnumeratedValues)
            {
                // Return the value if found.
                if (v.Id == id)
                {
                    return v;
                }
            }

            throw new ArgumentOutOfRangeException("id", id,
                string.Format(CultureInfo.CurrentUICulture,
                    "{0} is out of range", id));
        }

        /// <summary>
        /// Finds whether a value is in EnumeratedValue list.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <returns></returns>
        public int GetPropertyIdFromEnumeratedValue(string value)
        {
            // First see if the new value if it is a valid option
            string lowerCaseValue = 
                value.ToLower(CultureInfo.InvariantCulture);
            // The comparison ignores case using invariant lower-casing, so "Yes" matches "YES". A
            // null value throws before the loop starts.
            foreach (EnumeratedValue v in mEnumeratedValues)
            {
                // Return the value if found.
                if (v.Value.ToLower(CultureInfo.InvariantCulture) 
                    == lowerCaseValue)
                {
                    return v.Id;
                }
            }

            throw new ArgumentOutOfRangeException(
                string.Format(CultureInfo.CurrentUICulture,
                    "{0} not a valid option", value));
        }

        public override void Check(string value)
        {
            GetPropertyIdFromEnumeratedValue(value);
        }

        /// <summary>
        /// Stores the EnumeratedValues in an array.
        /// </summary>
        /// <returns></returns>
        public string[] GetValues()
        {
            string[] values = new string[GetEnumeratedValueCount()];
            for (int i = 0; i < values.Length; ++i)
            {
                values[i] = GetEnumeratedValueByArrayIndex(i).Value;
            }
            return values;
        }

        private ArrayList mEnumeratedValues = new ArrayList();

        private const string ENUMERATEDVALUE = "IdValuePair";
    }

	/// <summary>
	/// Class that enforces an integer range constraint for a control property.
	/// </summary>
	public sealed class IntegerRangeConstraint : PropertyTypeDescriptorConstraint
	{
		/// <summary>
		/// Parse XmlNode.
		/// </summary>
		/// <param name="node">Top level XmlNode.</param>
		public IntegerRangeConstraint(XmlElement node)
		{
			foreach(XmlNode child in node.ChildNodes)
			{
				if(child.Name == MINVALUE)
				{
                    // A missing MinValue or MaxValue leaves that bound at 0.
                    mMinValue = Int32.Parse(child.InnerText,
                        CultureInfo.InvariantCulture);
				}
				else if(child.Name == MAXVALUE)
				{
                    mMaxValue = Int32.Parse(child.InnerText,
                        CultureInfo.InvariantCulture);
				}
			}
		}

		public int Min
		{
			get { return mMinValue; }
		}

		public int Max
		{
			get { return mMaxValue; }
		}

		public override void Check(string value)
		{
			// This parse uses the current culture, unlike the invariant parse of the bounds.
			// Non-numeric input throws FormatException, and values beyond Int32 throw
			// OverflowException.
			int ivalue = Int32.Parse(value);
			// Both bounds are inclusive. With Min 1 and Max 10, "10" passes and "11" throws.
			if(Min <= ivalue && ivalue <= Max)
			{
				return;
			}

			throw new ArgumentOutOfRangeException(
                string.Format("{0} not a valid option", value));
		}

		private int mMinValue;
		private int mMaxValue;

		private const string MINVALUE = "MinValue";
		private const string MAXVALUE = "MaxValue";
	}

	/// <summary>
	/// Class that enforces a date-time range constraint for a control property.
	/// </summary>
	public sealed class DateTimeRangeConstraint : PropertyTypeDescriptorConstraint
	{
		/// <summary>
		/// Parse XmlNode.
		/// </summary>
		/// <param name="node">Top level XmlNode.</param>
		public DateTimeRangeConstraint(XmlElement node)
		{
			foreach(XmlNode child in node.ChildNodes)
			{
				if(child.Name == MINVALUE)
				{
					// A missing bound stays DateTime.MinValue. With both missing, only
					// DateTime.MinValue passes Check.
					mMinValue = 
                        DateTime.Parse(child.InnerText,
                        CultureInfo.InvariantCulture);
				}
				else if(child.Name == MAXVALUE)
				{
					mMaxValue = 
                        DateTime.Parse(child.InnerText,
                        CultureInfo.InvariantCulture);
				}
			}
		}

		public DateTime Min
		{
			get { return mMinValue; }
		}

		public DateTime Max
		{
			get { return mMaxValue; }
		}

		public override void Check(string value)
		{
			// Parsed in the current culture, while the bounds above are parsed invariantly.
			DateTime date = DateTime.Parse(value);
			if(Min <= date && date <= Max)
			{
				return;
			}

			throw new ArgumentOutOfRangeException(
                string.Format("{0} not a valid option", value));
		}

		private DateTime mMinValue;
		private DateTime mMaxValue;

		private const string MINVALUE = "MinValue";
		private const string MAXVALUE = "MaxValue";
	}
}
