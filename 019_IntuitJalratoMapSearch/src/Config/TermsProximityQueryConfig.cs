/*
 * Carries the same field, term distance and boost settings, defaults and checks as the proximity
 * config, as a separate QueryConfig subtype serialized through XML elements.
 */
using System;
using Intuit.Jalrato.Map.Search.Lucene;
using System.Xml.Serialization;
namespace Intuit.Jalrato.Map.Search.Config
{
	/// <summary>Description of proximity config</summary>
	public class TermsProximityQueryConfig : QueryConfig
	{
		private string mField;
		private int mTermsApart = 10;
		private float mProximityBoost = 5.0f;

		public TermsProximityQueryConfig()
		{
		}

		[XmlElement]
		public string Field
		{
			get
			{
				return mField;
			}

			set
			{
				mField = value;
			}
		}

		[XmlElement]
		public int TermsApart
		{
			get
			{
				return mTermsApart;
			}

			set
			{
				mTermsApart = value;
			}
		}

		[XmlElement]
		public float ProximityBoost
		{
			get
			{
				return mProximityBoost;
			}

			set
			{
				mProximityBoost = value;
			}
		}

		public override bool IsValid()
		{
			bool valid = true;
			try
			{
				// A null or empty field fails, and so does a boost of 0, NaN or positive infinity;
				// a distance of -1 fails, while 0 passes.
				if (String.IsNullOrEmpty(mField) || Single.IsNaN(mProximityBoost) ||
					mProximityBoost > Single.MaxValue ||
					mProximityBoost <= 0.0f ||
					mTermsApart > Int32.MaxValue ||
					mTermsApart < 0)
				{
					valid = false;
				}
			}
			catch (Exception e)
			{
				// The caught exception goes to WrapNonMapException, and throw; then rethrows that
				// same exception.
				LuceneSearchException.WrapNonMapException(this, "Failed to validate a ProximityQueryConfig object! ", e);
				throw;
			}
			return valid;
		}
	}
}
