/*
 * Groups the XHTML indexing settings: an optional meta-tag omission config plus lists of
 * element-text and meta-tag processing configs, all serialized as XML elements. Validation
 * requires at least one list entry overall, checks the omission config only when it is set, and
 * then validates list entries until the first failure.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Intuit.Jalrato.Map.Search.Lucene;
namespace Intuit.Jalrato.Map.Search.Config
{
	/// <summary>Description of XHTMLIndexerConfig.</summary>
	public class XHTMLIndexerConfig
	{
		private OmitMetaTagConfig mOmitMetaTagConfig;
		/// <summary>
		/// Both lists start empty, so a fresh instance fails IsValid until an entry is added to
		/// either list.
		/// </summary>
		private List<ProcessElementTextConfig> mProcessElementTextConfig = new List<ProcessElementTextConfig>();
		private List<ProcessMetaTagConfig> mProcessMetaTagConfig = new List<ProcessMetaTagConfig>();

		public XHTMLIndexerConfig()
		{
		}

		[XmlElement]
		public List<ProcessElementTextConfig> ProcessElementTextConfig
		{
			get
			{
				return mProcessElementTextConfig;
			}
			set
			{
				mProcessElementTextConfig = value;
			}
		}

		[XmlElement]
		public List<ProcessMetaTagConfig> ProcessMetaTagConfig
		{
			get
			{
				return mProcessMetaTagConfig;
			}
			set
			{
				mProcessMetaTagConfig = value;
			}
		}

		[XmlElement]
		public OmitMetaTagConfig OmitMetaTagConfig
		{
			get
			{
				return mOmitMetaTagConfig;
			}
			set
			{
				mOmitMetaTagConfig = value;
			}
		}

		public bool IsValid()
		{
			bool valid = true;
			try
			{
				// && binds tighter than ||, so this fails when an omission config is present but
				// invalid, or when both lists are null or empty. For example, no element entries
				// and one meta entry passes on to the loops.
				if (mOmitMetaTagConfig != null && mOmitMetaTagConfig.IsValid() == false ||
					(mProcessElementTextConfig == null || mProcessElementTextConfig.Count < 1) &&
					(mProcessMetaTagConfig == null || mProcessMetaTagConfig.Count < 1))
				{
					valid = false;
				}
				else
				{
					if (mProcessElementTextConfig != null)
					{
						foreach (ProcessElementTextConfig textConfig in mProcessElementTextConfig)
						{
							if (textConfig.IsValid() == false)
							{
								valid = false;
								break;
							}
						}
					}
					if (mProcessMetaTagConfig != null)
					{
						foreach (ProcessMetaTagConfig textConfig in ProcessMetaTagConfig)
						{
							if (textConfig.IsValid() == false)
							{
								valid = false;
								break;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				LuceneSearchException.WrapNonMapException(this, "Failed to validate a XHTMLIndexerConfig object! ", e);
				throw;
			}
			return valid;
		}
	}
}
