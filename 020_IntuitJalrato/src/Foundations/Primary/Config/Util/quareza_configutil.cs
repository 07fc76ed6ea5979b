using System;
using System.Globalization;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
	/// <summary>
	/// Implements <see cref="ISpcfImmutableConfiguration"/>.
	/// Implements most of the methods for reading a configuration.
	/// </summary>
	internal abstract class SpcfImmutableConfiguration : ISpcfImmutableConfiguration
	{
        /// <summary>
        /// An empty configuration
        /// </summary>
        public static readonly ISpcfImmutableConfiguration Empty = new SpcfImmutableConfigurationWrapper();


		private String mModuleId;


		/// <summary>
		/// Returns an iterator that enumerates all of the keys in this configuration
		/// </summary>
		public abstract ISpcfIterator<string> Keys{get;}
		public abstract SpcfMap<string, object> ConfigurationEntries{get;}
		public abstract Object GetEntry(String a);
		public abstract bool IsEmpty();
		public abstract bool ContainsKey(String a);

		/// <summary>
		/// Basic constructor for configuration
		/// </summary>
		public SpcfImmutableConfiguration ()
		{}


		/// <summary>
		/// Gets the boolean value of the configuration for the specified key.
		/// </summary>
		/// <returns> true if the value of the key is "true" (ignoring case), otherwise false</returns>
		public virtual bool GetBoolean(String configKey)
		{
		    String tResult = GetString(configKey);

			//We are simulating the tryparse here, because it does not
		    //exist in the framework version that supports this port.
		    bool tType = false;
		    // Stored booleans come back through ToString as "True", so the lower-casing is what
		    // lets values from SetBoolean read back as true. Only the text "true" in any case
		    // counts; "1", "yes" or " true " give false.
		    if (tResult.ToLower().Equals("true"))
		    {
		        tType = true;
		    }
		    return tType;
		}


        /// <summary>
        /// Gets the boolean value of the configuration for the specified key.
        /// </summary>
        /// <returns> the specified value if there is no key in the config</returns>
		public virtual bool GetBoolean(String key, bool defaultValue)
		{
			// The default covers only a missing key. A key that is present but not "true" gives
			// false, never the default.
			if(!ContainsKey(key)) return defaultValue;
		    return GetBoolean(key);
		}

		
        /// <summary>
        /// Gets the double value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a double </exception>
        /// <returns> the value of the key</returns>
        /// <seealso cref="System.Double.Parse(String)"/>
        public virtual double GetDouble(String key)
		{
            // Values stored with SetDouble come back as text and are parsed again. In .NET
            // Framework a double formats with 15 significant digits, so 0.1 + 0.2, stored as
            // 0.30000000000000004, reads back as 0.3.
            String tResult = GetString(key);
			try
			{
				// Parsing uses the invariant culture, the one GetString writes numbers in, so a dot
				// decimal reads the same on a machine with another decimal separator.
				return System.Double.Parse(tResult, CultureInfo.InvariantCulture);
			}
			catch(System.Exception cfe)
			{
				// Malformed and out-of-range text both surface as this one exception, carrying the
				// key and the raw text.
				throw new SpcfConfigConversionException(key, tResult, "double", cfe);
			}
		}

		
        /// <summary>
        /// Gets the double value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a double </exception>
        /// <returns> the value of the key or the specified value if there is no key in the config</returns>
		public virtual double GetDouble(String key, double defaultValue)
		{
			// The default applies only when the key is absent; a present value that fails to parse
			// still throws SpcfConfigConversionException.
			if(!ContainsKey(key)) return defaultValue;
            return GetDouble(key);
		}

		
        /// <summary>
        /// Gets the float value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a float </exception>
        /// <returns> the value of the key</returns>
        /// <seealso cref="System.Single.Parse(String)"/>
        public virtual float GetFloat(String key)
		{
            String tResult = GetString(key);
			try
			{
				// Out-of-range text such as "1e40" throws OverflowException under .NET Framework,
				// which is wrapped below.
				return System.Single.Parse(tResult, CultureInfo.InvariantCulture);
			}
			catch(System.Exception cfe)
			{
				throw new SpcfConfigConversionException(key, tResult, "float", cfe);
			}
		}

		
        /// <summary>
        /// Gets the float value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a float </exception>
        /// <returns> the value of the key or the specified value if there is no key in the config</returns>
		public virtual float GetFloat(String key, float defaultValue)
		{
            if(!ContainsKey(key)) return defaultValue;
            return GetFloat(key);
		}


        /// <summary>
        /// Gets the int value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to an int </exception>
        /// <returns> the value of the key</returns>
        /// <seealso cref="System.Convert.ToInt32(String)"/>
        public virtual int GetInteger(String key)
		{
            String tResult = GetString(key);
			try
			{
                // Text with a fraction such as "1.5" is a format error, and values beyond the int
                // range, such as "3000000000", overflow; both are wrapped below.
                return System.Convert.ToInt32(tResult);
			}
			catch(System.Exception cfe)
			{
				throw new SpcfConfigConversionException(key, tResult, "integer", cfe);
			}
		}

		
        /// <summary>
        /// Gets the int value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to an int </exception>
        /// <returns> the value of the key or the specified value if there is no key in the config</returns>
		public virtual int GetInteger(String key, int defaultValue)
		{
            if(!ContainsKey(key)) return defaultValue;
            return GetInteger(key);
		}


        /// <summary>
        /// Gets the long value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a long </exception>
        /// <returns> the value of the key</returns>
        /// <seealso cref="System.Convert.ToInt64(String)"/>
        public virtual long GetLong(String key)
		{
            String tResult = GetString(key);
			try
			{
                // The full long range is accepted, so "3000000000", which overflows GetInteger,
                // reads fine here.
                return System.Convert.ToInt64(tResult);
			}
			catch(System.Exception cfe)
			{
				throw new SpcfConfigConversionException(key, tResult, "long", cfe);
			}
		}

		
        /// <summary>
        /// Gets the long value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a long </exception>
        /// <returns> the value of the key or the specified value if there is no key in the config</returns>
		public virtual long GetLong(String key, long defaultValue)
		{
            if(!ContainsKey(key)) return defaultValue;
            return GetLong(key);
		}


        /// <summary>
        /// Gets the short value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a short </exception>
        /// <returns> the value of the key</returns>
        /// <seealso cref="System.Convert.ToInt16(String)"/>
        public virtual short GetShort(String key)
		{
            String tResult = GetString(key);
			try
			{
                // The range is -32768 to 32767; "40000" overflows and is wrapped below.
                return System.Convert.ToInt16(tResult);
			}
			catch(System.Exception cfe)
			{
				throw new SpcfConfigConversionException(key, tResult, "short", cfe);
			}
		}

		
        /// <summary>
        /// Gets the short value of the configuration for the specified key.
        /// </summary>
        /// <exception cref="SpcfConfigConversionException">thrown if the item cannot be converted to a short </exception>
        /// <returns> the value of the key or the specified value if there is no key in the config</returns>
		public virtual short GetShort(String key, short defaultValue)
		{
            if(!ContainsKey(key)) return defaultValue;
            return GetShort(key);
		}


        /// <summary>
        /// Gets the value of the configuration for the specified key as a String.
        /// </summary>
        /// <returns> 
        /// The gotten <see cref="System.String"/> value, or the entry converted to a string.
        /// </returns>
        public virtual String GetString(String key)
		{
			Object obj = GetEntry(key);

			// A string entry is returned as is; any other entry is rendered with the invariant
			// culture, so a number set by SetDouble reads, and is saved, with a dot decimal.
			if (obj is System.String) 
				return (String)obj;

			//it's not a string, just convert it to a string
			return Convert.ToString(obj, CultureInfo.InvariantCulture);
		}


        /// <summary>
        /// Gets the value of the configuration for the specified key as a String.
        /// </summary>
		/// <returns>
        /// The gotten <see cref="System.String"/> value if the key is valid, otherwise
        /// the value 'default is returned.
        /// </returns>
		public virtual String GetString(String key, System.String defaultValue)
		{
            if(!ContainsKey(key)) return defaultValue;
            return GetString(key);
		}

        /// <summary>
        /// Gets the object for the configuration for the specified key.
        /// </summary>
        /// <returns>
        /// The key value if the key is valid, otherwise returns 'defaultValue'
        /// </returns>
        public virtual Object GetEntry(String key, Object defaultValue)
        {
            if (!ContainsKey(key)) return defaultValue;
            return GetEntry(key);
        }


		/// <summary>
		/// Creation date: (11/8/2004 2:28:17 PM)
		/// </summary>
		/// <returns>SpcfAImmutableConfiguration</returns>
		public virtual ISpcfImmutableConfiguration Subset(System.String prefix)
		{
            return SpcfSubsetConfiguration.GetSubset(this, prefix);
		}


        /// <summary>
        /// Gets the number of key's in the Configuration
        /// </summary>
	    public virtual int Count
        {
            get
            {
                // Every read walks the whole key iterator, so the cost grows with the number of
                // keys and nothing is cached. A null iterator, from an empty configuration, counts
                // zero.
                ISpcfIterator<string> tKeys = Keys;
                int rCounter = 0;
                while(tKeys != null && tKeys.HasNext())
                {
                    rCounter++;
                    tKeys.Next();
                }
                return rCounter;
            }
        }

        /// <summary>
        /// Gets/Sets the name of this configuration file.
        /// </summary>
        public virtual String ModuleID
        {
            get { return mModuleId; }
            set { mModuleId = value; }
        }
    }

    /// <summary>
    /// Implements some of the methods for the mutability of a configuration
    /// </summary>
    internal abstract class SpcfConfiguration : SpcfImmutableConfiguration, ISpcfConfiguration
	{
        /// <summary>
        /// Returns an iterator that enumerates all of the keys in this configuration
        /// </summary>
        public abstract override ISpcfIterator<string> Keys{get;}
        public abstract ISpcfConfiguration Copy{get;}
		public abstract override SpcfMap<string, object> ConfigurationEntries{get;}
		public abstract override Object GetEntry(String a);
		public abstract override bool IsEmpty();
		public abstract override bool ContainsKey(String a);
		public abstract void SetEntry(String a, Object b);

		/// <summary>
		/// Basic constructor for a mutable configuration
		/// </summary>
		public SpcfConfiguration ():base(){}

        
        /// <summary>
        /// Converts this object to an immutable configuration object.
        /// </summary>
        /// <returns> configuration as an <see cref="ISpcfImmutableConfiguration"/> </returns>
        public virtual ISpcfImmutableConfiguration ToImmutable() 
		{
			// All empty configurations share the single Empty instance rather than getting a new
			// wrapper.
			if (IsEmpty()) return SpcfImmutableConfiguration.Empty;

			return new SpcfImmutableConfigurationWrapper(this);
		}


		/// <summary>
		/// Sets the boolean value for a key in the configuration.
		/// </summary>
		public virtual void SetBoolean(String key, bool configValue)
		{
			// The value is stored as a boxed bool, which GetString later renders as "True" or
			// "False".
			SetEntry(key, Convert.ToBoolean(configValue));
		}


		/// <summary>
		/// Sets the double value for a key in the configuration.
		/// </summary>
		public virtual void SetDouble(String key, double configValue)
		{
            SetEntry(key, configValue);
		}


		/// <summary>
		/// Sets the float value for a key in the configuration.
		/// </summary>
		public virtual void SetFloat(String key, float configValue)
		{
            SetEntry(key, configValue);
		}


		/// <summary>
		/// Sets the int value for a key in the configuration.
		/// </summary>
		public virtual void SetInteger(String key, int configValue)
		{
			SetEntry(key, configValue);
		}


		/// <summary>
		/// Sets the long value for a key in the configuration.
		/// </summary>
		public virtual void SetLong(String key, long configValue)
		{
            SetEntry(key, configValue);
		}


		/// <summary>
		/// Sets the short value for a key in the configuration.
		/// </summary>
		public virtual void SetShort(String key, short configValue)
		{
            SetEntry(key, configValue);
		}


		/// <summary>
		/// Sets the string value for a key in the configuration.
		/// </summary>
		public virtual void SetString(System.String key, System.String configValue)
		{
			SetEntry(key, configValue);
		}
	}
}
