namespace Intuit.Jalrato.Foundations.Portability
{
	///<summary>
	///A clone interface.
	///</summary>
	///<typeparam name="T">The type of object being cloned.</typeparam>
	interface ISpcfCloneable<T>
	{
		///<summary>Clones the current object.</summary>
        ///<returns>A new copy of the current object.</returns>
        T Clone();
        
	}
}
