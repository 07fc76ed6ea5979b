using System;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Cache
{
	/// <summary>
	/// HashTableCacheStrategy is a small performance winner on gets and sets, but a memory PIG at all levels.
	/// </summary>
	public class HashTableCacheStrategy : ICacheStrategy
	{

		public HashTableCacheStrategy()
		{
			objectTable = new Hashtable();
		}

		#region Attributes
		private System.Collections.Hashtable objectTable;
		#endregion
		#region ICacheStrategy Members

    public void Remove(string objId)
    {
      objectTable.Remove(objId);
    }

    public object this[string objId]
    {
      get
      {
        // A missing key returns null, which cannot be told apart from a stored null.
        return objectTable[objId];
      }
      set
      {
        // Removing first lets an existing key be overwritten, because Hashtable.Add throws on a
        // duplicate key.
        if (objectTable.Contains(objId))
        {
          objectTable.Remove(objId);
        }
        objectTable.Add(objId, value);
      }
    }

		#endregion
	}
}
