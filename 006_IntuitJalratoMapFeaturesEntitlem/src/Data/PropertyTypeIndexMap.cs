using System.Collections;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
	/// <summary>
	/// This class provides platform/language independent representation
	/// for a complete map of property indexes for a specific data set.
	/// The map is part of an aggregate data set object and can be provided
	/// as an XML stream serialized using the XmlSerializer class.  
	/// </summary>
	public class PropertyTypeIndexMap
	{		
		/// <summary>
		/// Member containing hashtable of PropertyTypeIndexEntry members
		/// </summary>
		private Hashtable mPropertyTypeIndexMap;

        /// <summary>
        /// Constructor for the PropertyTypeIndexMap
        /// </summary>
        /// <param name="map"> Hashtable containing the property index mappings. </param>
        internal PropertyTypeIndexMap(Hashtable map)
		{            
            // The table is copied, so later changes to the caller's table do not reach this map.
            mPropertyTypeIndexMap = new Hashtable(map);
		}

		/// <summary>
		/// Get method 
		/// </summary>
		/// <param name="index">The index to lookup</param>
		/// <returns>The PropertyTypeIndexEntry at that index</returns>
		public PropertyTypeIndexEntry GetPropertyTypeIndexEntry(int index)
		{			
			// Returns null when no entry has this key. Keys must be boxed ints, since a key of
			// another numeric type will not match.
			return (PropertyTypeIndexEntry)this.mPropertyTypeIndexMap[index];
		}

		/// <summary>
		/// Helper function, used for verification of whether the index entry is present in the index map.
		/// </summary>
		/// <param name="modelTypeId"> Id of the property to be searched for. </param>
		/// <returns>boolean value showing whether the property is present in the index map</returns>
		internal bool IsPropertyPresent(int modelTypeId)
		{
			bool isPresent = false;
            PropertyTypeIndexEntry entry;
			// Searches by the entry's ModelTypeId, not by the table key, so this walks every
			// entry.
			foreach(DictionaryEntry de in this.mPropertyTypeIndexMap)
			{							
				entry = (PropertyTypeIndexEntry)de.Value;
				if(modelTypeId == entry.ModelTypeId)
				{
					isPresent = true;
					break;
				}
			}

			return isPresent;
		}
	}
}
