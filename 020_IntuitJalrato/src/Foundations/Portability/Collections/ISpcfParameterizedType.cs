using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    ///<summary>
    /// This interface is used to designate if an object is parameterized.
    /// The set must already contain the type params in the correct order.
    ///</summary>
    interface ISpcfParameterizedType
    {

        /// <summary>
        /// Gets or sets the TypeParams associated with this object.
        /// </summary>
        ///<value>
        /// An array or non-null value.
        ///</value>
        SpcfClass[] TypeParams
        {
            // Per the interface contract the array must not be null and must list the type
            // parameters in declaration order.
            get;
            set;
        }

    } // EOF: interface ISpcfParameterizedType
} // EOF: namespace com.intuit.jalrato.foundations.portability.collections
