/*
 * Holds the synonym weight, 0.8 by default, as an XML element and accepts only finite values above
 * zero.
 */
using System;
using Intuit.Jalrato.Map.Search.Lucene;
using System.Xml.Serialization;
namespace Intuit.Jalrato.Map.Search.Config
{
	/// <summary>Description of synonym config</summary>
	public class SynonymConfig
	{
		private float mSynonymWeight = 0.8f;

		public SynonymConfig()
		{
		}

		[XmlElement]
		public float SynonymWeight
		{
			get
			{
				return mSynonymWeight;
			}

			set
			{
				mSynonymWeight = value;
			}
		}

		public bool IsValid()
		{
			bool valid = true;
			// Only positive infinity exceeds Single.MaxValue, so this comparison rejects that
			// value.
			if (Single.IsNaN(mSynonymWeight) ||
				mSynonymWeight > Single.MaxValue ||
				mSynonymWeight <= 0f)
			{
				valid = false;
			}
			return valid;
		}
	}
}
