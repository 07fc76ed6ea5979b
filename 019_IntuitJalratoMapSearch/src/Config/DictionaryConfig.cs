/*
 * Holds the spell-checking similarity factor as an XML element and accepts it only from 0 up to,
 * but not including, 1.
 */
using System;
using Intuit.Jalrato.Map.Search.Lucene;
using System.Xml.Serialization;
namespace Intuit.Jalrato.Map.Search.Config
{
	/// <summary>Description of spell checking config</summary>
	public class DictionaryConfig
	{
		private float mSpellCheckingSimilarityFactor = 0.5f;

		public DictionaryConfig()
		{
		}

		[XmlElement]
		public float SpellCheckingSimilarityFactor
		{
			get
			{
				return mSpellCheckingSimilarityFactor;
			}
			set
			{
				mSpellCheckingSimilarityFactor = value;
			}
		}

		public bool IsValid()
		{
			bool valid = true;

			// NaN needs its own test because both comparisons are false for it. For example, 0
			// passes and 1.0 fails.
			if (Single.IsNaN(mSpellCheckingSimilarityFactor) ||
				mSpellCheckingSimilarityFactor >= 1.0f ||
				mSpellCheckingSimilarityFactor < 0f)
			{
				valid = false;
			}
			return valid;
		}
	}
}
