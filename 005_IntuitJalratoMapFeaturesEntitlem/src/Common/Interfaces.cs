namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common
{
    /// <summary>
    /// <para>
    /// Represents a list of key-value pairs. 
    /// </para>
    /// 
    /// <para>
    /// Obtain the list of a IKeyValueList object when executing a Get*() method, or create it
    /// by using the method IEntitlementManager.CreateKeyValueList.
    /// </para>
    /// </summary>
    public interface IKeyValueList
    {
        /// <summary>
        /// Gets the specified key from the list.
        /// 
        /// key : Key
        /// 
        /// returns : Value
        /// </summary>
        string GetStringValue( string key );

        /// <summary>
        /// Adds a pair. KeyValueList rejects a duplicate name.
        /// </summary>
        void Add( string name, string value );        
    }
    
    
    /// <summary>
    /// Enumerator that enumerates through a list of strings. 
    /// </summary>
    public interface IStringEnumerator
    {
        /// <summary>
        /// Gets the current string in the enumeration.
        /// </summary>
        /// <returns>Current string in the enumeration.</returns>
        string Current { get; }


        /// <summary>
        /// Advances the enumerator to the next string in the enumeration.  
        /// 
        /// Return value:  true if the enumerator was successfully advanced to the next element; 
        /// false if the enumerator has advanced past the end of the enumeration.
        /// </summary>
        /// <returns>Whether the enumeration moved to the next item.</returns>
        bool MoveNext();


        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element 
        /// in the collection.
        /// </summary>
        void Reset();
    }


    /// <summary>
    /// List of strings.
    /// 
    /// Use method IEntitlementManager.CreateStringList to create an instance of 
    /// this class.
    /// </summary>
    public interface IStringList
    {
        /// <summary>
        /// Adds a string to this list.
        /// </summary>
        void Add( string str );


        /// <summary>
        /// Returns the number of strings added so far.
        /// </summary>
        int GetStringCount();

        /// <summary>
        /// The index is zero-based.
        /// </summary>
        string GetString( int index );
    }
}
