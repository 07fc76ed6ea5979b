/*
 * Implements the typed getters of a read-only configuration on top of the abstract members a
 * subclass supplies, mainly GetEntry, ContainsKey and Keys. Each typed getter reads the entry and
 * converts it, wrapping conversion failures in ConfigConversionException with the key and raw
 * text. Each overload with a default returns the default only when ContainsKey is false, so a
 * present but malformed value still throws. Double and float convert the raw entry with the
 * invariant culture, while integer types parse its string form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Intuit.Dalvevik.Map.Base.Config
{
	/// <summary>
	/// Base implementation of the read-only configuration with typed getters.
	/// </summary>
	[System.ComponentModel.Localizable(false)]
	public abstract class BaseImmutableConfiguration : IBaseImmutableConfiguration
	{
		/// <summary>
		/// An empty configuration.
		/// </summary>
		public static readonly IBaseImmutableConfiguration Empty = new BaseImmutableConfigurationWrapper();

		/// <summary>
		/// Module id of this configuration; nothing else in this class reads it.
		/// </summary>
		private string mModuleId;

		public BaseImmutableConfiguration()
		{
		}

		#region AbstractMembers
		public abstract IEnumerable<string> Keys { get; }
		public abstract Dictionary<string, object> ConfigurationEntries { get; }
		public abstract object GetEntry(string key);
		public abstract bool IsEmpty();
		public abstract bool ContainsKey(string key);
		#endregion //AbstractMembers

		#region Getters
		public virtual bool GetBoolean(string configKey)
		{
			string entryValue = GetString(configKey);
			bool result = false;
			// Only "true" in any letter case gives true; "yes", "1" or any other text gives false
			// rather than throwing.
			if (entryValue.ToLower().Equals("true"))
			{
				result = true;
			}
			return result;
		}

		public virtual bool GetBoolean(string key, bool defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetBoolean(key);
		}

		public virtual double GetDouble(string key)
		{
			// GetString runs before the try so its text is ready for the exception message; any
			// failure inside GetString, such as a null entry, escapes unwrapped.
			string entryValue = GetString(key);
			try
			{
				// Decimal text is parsed with the invariant culture, so "13.44" reads the same
				// in cultures that use a comma decimal separator. A number set by SetDouble is
				// returned as it was set.
				return Convert.ToDouble(GetEntry(key), CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				throw new ConfigConversionException(key, entryValue, "double", e);
			}
		}

		public virtual double GetDouble(string key, double defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetDouble(key);
		}

		public virtual float GetFloat(string key)
		{
			string entryValue = GetString(key);
			try
			{
				return Convert.ToSingle(GetEntry(key), CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				throw new ConfigConversionException(key, entryValue, "float", e);
			}
		}

		public virtual float GetFloat(string key, float defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetFloat(key);
		}

		public virtual int GetInteger(string key)
		{
			string entryValue = GetString(key);
			try
			{
				// Non-numeric text such as "12.5" throws FormatException, and "3000000000" throws
				// OverflowException; both are wrapped as an integer conversion error.
				return Convert.ToInt32(entryValue);
			}
			catch (Exception e)
			{
				throw new ConfigConversionException(key, entryValue, "integer", e);
			}
		}

		public virtual int GetInteger(string key, int defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetInteger(key);
		}

		public virtual long GetLong(string key)
		{
			string entryValue = GetString(key);
			try
			{
				return Convert.ToInt64(entryValue);
			}
			catch (Exception e)
			{
				throw new ConfigConversionException(key, entryValue, "long", e);
			}
		}

		public virtual long GetLong(string key, long defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetLong(key);
		}

		public virtual short GetShort(string key)
		{
			string entryValue = GetString(key);
			try
			{
				// The range is -32768 to 32767, so "40000" overflows and is reported as a short
				// conversion error.
				return Convert.ToInt16(entryValue);
			}
			catch (Exception e)
			{
				throw new ConfigConversionException(key, entryValue, "short", e);
			}
		}

		public virtual short GetShort(string key, short defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetShort(key);
		}

		public virtual string GetString(string key)
		{
			object entry = GetEntry(key);
			if (entry is string)
			{
				return (string)entry;
			}
			// A non-string entry, such as a stored number, is returned through ToString, so a
			// double uses the current culture's format; a null entry throws here.
			return entry.ToString();
		}

		public virtual string GetString(string key, string defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetString(key);
		}

		public virtual object GetEntry(string key, object defaultValue)
		{
			if (!ContainsKey(key))
			{
				return defaultValue;
			}
			return GetEntry(key);
		}

		public virtual IBaseImmutableConfiguration Subset(string prefix)
		{
			return BaseSubsetConfiguration.GetSubset(this, prefix);
		}
		#endregion //Getters

		#region Properties
		public virtual int Count
		{
			get
			{
				// Walks every key on each call, so the cost grows with the number of keys.
				int count = 0;
				foreach (string key in Keys)
				{
					count++;
				}
				return count;
			}
		}

		public virtual string ModuleID
		{
			get { return mModuleId; }
			set { mModuleId = value; }
		}
		#endregion //Properties
	}
}
