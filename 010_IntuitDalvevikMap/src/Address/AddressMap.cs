using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;

namespace Intuit.Dalvevik.Map.Address
{
  /// <summary>
  /// Provides mapping between a unique id and an object
  /// </summary>
  /// <typeparam name="T"></typeparam>
  [Synchronization(SynchronizationAttribute.REQUIRES_NEW)]
  public class AddressMap<T>
  {
    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public AddressMap()
    {
      this.Addresses=new Dictionary<String, T>();
    }
    #endregion
    #region Internal stuff
    /// <summary>
    /// hashtable of the objects and their guid
    /// </summary>
    private Dictionary<String,T> myAddresses;
    /// <summary>
    /// hashtable of the objects and their guid
    /// </summary>
    private Dictionary<String,T> Addresses
    {
      get
      {
        return myAddresses;
      }
      set
      {
        myAddresses=value;
      }
    }
    #endregion
    #region Main Method's
    /// <summary>
    /// If the object has been cached in the address book, it returns the unique address for the object.
    /// If it hasn't been added in the address book, it creates a new guid and places it in the channel list.
    /// </summary>
    /// <param name="addressableObject">The object to find the address for( or to create one for it and add it to the addressbook)</param>
    /// <returns>The guid for the object.</returns>
    public String GetAddress(T addressableObject)
    {
      lock(this.Addresses)
      {
      // Get a hashentry containing the address of the addressableObject
      foreach(KeyValuePair<String,T> item in this.Addresses)
      {
        // Objects are matched by reference, not Equals, so equal but distinct objects get separate
        // addresses. A null object can be addressed, and later calls with null return that same
        // address. Each lookup scans every entry.
        if (Object.ReferenceEquals(item.Value,addressableObject)==true)
        {
          // Object already has an address, return that.
          return item.Key;
        }
      }
      // Create a new address
      String address=Guid.NewGuid().ToString();
      // A new Guid string becomes the key. The scan above guarantees that the same reference is
      // never stored twice.
      this.Addresses.Add(address,addressableObject);
      return address;
      }
    }
    /// <summary>
    /// returns the object found by the guid
    /// </summary>
    /// <exception cref="KeyNotFoundException">
    /// Thrown if the the object defined by the address was not found.
    /// </exception>
    /// <param name="address">The guid of the object</param>
    /// <returns>The object found by the guid</returns>
    public T GetObject(String address)
    {
      // An unknown address throws KeyNotFoundException and a null address throws
      // ArgumentNullException.
      lock(this.Addresses)
      {
        return this.Addresses[address];
      }
    }

    /// <summary>
    /// removes the object from the addressbook
    /// </summary>
    /// <param name="objectToRelease"></param>
    /// <returns>bool if successfull. false if the object isn't cached</returns>
    public bool ReleaseObject(T objectToRelease)
    {
      lock(this.Addresses)
      {
      foreach(KeyValuePair<String,T> item in this.Addresses)
      {
        if (Object.ReferenceEquals(item.Value,objectToRelease)==true)
        {
          // Removing during enumeration is acceptable here only because the method returns at
          // once, before the enumerator advances again.
          return this.Addresses.Remove(item.Key);
        }
      }
      return false; // Object wasn't cached.
      }
    }
    /// <summary>
    /// removes the object value addressed by addressToRelease from the addressbook
    /// </summary>
    /// <remarks>
    /// Parameter Usage
    /// This param defines the unique identifier for cached object
    /// </remarks>
    /// <param name="addressToRelease"></param>
    /// <returns>bool: if successful(true),else false</returns>
    public bool ReleaseObject( String addressToRelease )
    {
      // Returns false rather than throwing when the address is unknown.
      lock(this.Addresses)
      {
        return this.Addresses.Remove( addressToRelease );
      }
    }
    
    /// <summary>
    /// Removes all addressbook entries
    /// </summary>
    public void ReleaseAll()
    {
      lock(this.Addresses)
      {
        this.Addresses.Clear();
      }
    }
    #endregion
  }
}
