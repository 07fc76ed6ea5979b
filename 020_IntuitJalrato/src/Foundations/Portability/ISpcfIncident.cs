namespace Intuit.Jalrato.Foundations.Portability
{
    using System;
    ///<summary>
    /// An Interface for SpcfExceptions.
    ///</summary>
    interface ISpcfIncident
    {
        ///<summary>Return the Operational Identifier for the SpcfIncident.</summary>
        ///<returns>A String containing the Operational Identifier (which could be null).</returns>
        String OperationalId
        {
            // May be null.
            get;
        }

        ///<summary>
        /// Returns the message associated with this exception.<p></p>
        /// the message string or null to indicate no message.
        ///</summary>
        ///<returns>
        ///</returns>
        String Message
        {
            get;
        }

        ///<summary>
        /// Gets the SpcfPriority.
        ///</summary>
        ///<returns>The SpcfPriority or null if not set.</returns>
        SpcfPriority Priority
        {
            // Null when no priority was set.
            get;
        }
    } // EOF: interface ISpcfIncident
} // EOF: namespace com.intuit.jalrato.foundations.portability
