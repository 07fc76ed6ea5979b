/*
 * Holds the field, maximum term distance and boost for a proximity query, each serialized as an
 * XML element, and validates them through the QueryConfig.IsValid override.
 */
using System;
using Intuit.Jalrato.Map.Search.Lucene;
using System.Xml.Serialization;
namespace Intuit.Jalrato.Map.Search.Config
{
	/// <summary>Description of proximity config</summary>
	public class ProximityQueryConfig : QueryConfig
	{
		private string mField;
		private int mTermsApart = 10;
		private float mProximityBoost = 5.0f;

		public ProximityQueryConfig()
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
				// Requires a non-empty field, a boost above zero that is neither NaN nor positive
				// infinity (the only float above Single.MaxValue), and a non-negative distance;
				// the defaults of 10 and 5.0 pass once a field is set.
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
				LuceneSearchException.WrapNonMapException(this, "Failed to validate a ProximityQueryConfig object! ", e);
				throw;
			}
			return valid;
		}
	}
}
