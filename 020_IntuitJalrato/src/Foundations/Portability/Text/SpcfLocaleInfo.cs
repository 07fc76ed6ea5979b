using System;

using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;



namespace Intuit.Jalrato.Foundations.Portability.Text {
	/*************************************************************************/

	/// <summary> 
	/// This class is for Not Available in .NET framework.
	/// 
	/// This class retrieves the information associated with a specific
	/// language or country value.
	/// 
	/// To create a SpcfLocaleInfo object of a specific language or
	/// country, do one of the follows:
	///    1. Call the boxing constant provided in the SpcfLocaleInfo class.
	///       e.g. English, French...
	///       This set of constant are the most commonly used SpcfLocaleInfo
	///       objects.
	///    or
	///    2. Call GetLocaleInfoFromString
	///       
	///  Note: With one or two previous exceptions, SpcfLocaleInfo objects
	///  are incomplete in this version because language/country information
	///  is provided by underlying platform-specific functions. If platform specific
	///  functions are unavailable, language/country information can be retrieved
	///  from reflection information. Refer to Javadoc documentation for J2SE
	///  and J2ME for specific information.
	/// </summary>
	internal class SpcfLocaleInfo {

		public readonly static SpcfLocaleInfo English = new SpcfLocaleInfo("en");
		public readonly static SpcfLocaleInfo EnglishUs = new SpcfLocaleInfo("en", "US");
		public readonly static SpcfLocaleInfo EnglishEngland = new SpcfLocaleInfo("en", "GB");
		public readonly static SpcfLocaleInfo EnglishAustralia = new SpcfLocaleInfo("en", "AU");
		public readonly static SpcfLocaleInfo EnglishCanada = new SpcfLocaleInfo("en", "CA");
		public readonly static SpcfLocaleInfo French = new SpcfLocaleInfo("fr");
		public readonly static SpcfLocaleInfo FrenchCanada = new SpcfLocaleInfo("fr", "CA");
		public readonly static SpcfLocaleInfo Spanish = new SpcfLocaleInfo("es");
		public readonly static SpcfLocaleInfo SpanishMexico = new SpcfLocaleInfo("es", "MX");

		protected string mLanguage;
		protected string mCountry;

		/// <summary>
		/// Builds "language-country", or just "language" when country is null, and returns the
		/// matching shared constant, so callers may compare the result by reference. Matching is
		/// exact and case-sensitive: ("en", "US") gives EnglishUs, but ("en", "us") gives null. A
		/// null language, or any pair not listed, also gives null.
		/// </summary>
		public static SpcfLocaleInfo GetLocaleInfoFromString(string language, string country) {
			if (language == null) {
				return null;
			}
			string locale = language;
			if (country != null) {
				locale = locale + "-" + country;
			}
			if (locale.Equals(English.ToString())) {
				return English;
			}
			else if (locale.Equals(EnglishUs.ToString())) {
				return EnglishUs;
			}
			else if (locale.Equals(EnglishEngland.ToString())) {
				return EnglishEngland;
			}
			else if (locale.Equals(EnglishAustralia.ToString())) {
				return EnglishAustralia;
			}
			else if (locale.Equals(EnglishCanada.ToString())) {
				return EnglishCanada;
			}
			else if (locale.Equals(French.ToString())) {
				return French;
			}
			else if (locale.Equals(FrenchCanada.ToString())) {
				return FrenchCanada;
			}
			else if (locale.Equals(Spanish.ToString())) {
				return Spanish;
			}
			else if (locale.Equals(SpanishMexico.ToString())) {
				return SpanishMexico;
			}
			return null;
		}
		
		private SpcfLocaleInfo(string language) {
			this.mLanguage = language;
		}

		private SpcfLocaleInfo(string language, string country) {
			this.mLanguage = language;
			this.mCountry = country;
		}

		/// <summary>
		/// This is the same "-" joined form that GetLocaleInfoFromString compares against.
		/// </summary>
		public override string ToString() {
			if (mCountry != null) {
				return mLanguage + "-" + mCountry;
			} else {
				return mLanguage;
			}
		}

		public virtual string Language {
			get {
				return mLanguage;
			}
			
		}
		
		public virtual string Country {
			get {
				return mCountry;
			}
			
		}

		/// <summary>
		/// Returns EnglishUs when the platform reports a null or empty language or country.
		/// Otherwise every read builds a new instance, even for a pair that equals a constant, so
		/// compare by ToString rather than by reference.
		/// </summary>
		public static SpcfLocaleInfo Default {
			get {
				string language = SpcfLocaleInfoUtility.DefaultLanguage;
				string country = SpcfLocaleInfoUtility.DefaultCountry;
				if (language == null || country == null) {
					return EnglishUs;
				}
				if (language.Length == 0 || country.Length == 0) {
					return EnglishUs;
				}
				return new SpcfLocaleInfo(language, country);
			}
		}

		public virtual string DisplayName {
			get {
				return SpcfLocaleInfoUtility.GetDisplayName(this);
			}
		}
	}
}
