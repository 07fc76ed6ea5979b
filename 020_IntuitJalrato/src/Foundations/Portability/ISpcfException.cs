namespace Intuit.Jalrato.Foundations.Portability
{
    using System;
    ///<summary>
    /// An Interface for SpcfExceptions.
    ///</summary>
    interface ISpcfException : ISpcfIncident
    {
        ///<summary>
        /// Returns the inner cause associated with this exception.
        /// </summary>
        ///<returns>The inner cause (<code>SpcfException</code> or <code>Exception</code>)
        /// associated with this exception. The value is null if the exception
        /// is an initial cause.</returns>
        Exception InnerCause
        {
            // Null when this exception is the first cause in the chain.
            get;
        }

        ///<summary>
        /// Returns the stack trace information associated with the innermost 
        /// SpcfException.
        /// </summary>
        ///<returns>The stack trace information associated with the innermost 
        /// SpcfException or null if no SpcfException is part of the chain.</returns>
        string StackTraceInfo
        {
            // Null when no SpcfException is anywhere in the chain.
            get;
        }

        /// <summary>
        /// Returns the wrapped .NET <code>System.Exception</code> if one exists.
        /// </summary>
        ///<returns>The <code>System.Exception</code> wrapped by this exception,
        /// or null if a <code>System.Exception</code> is not wrapped by this exception.</returns>
        Exception Exception
        {
            // Null when no System.Exception is wrapped.
            get;
        }

        ///<summary>
        /// Returns the low-level determined architecture identifier.
        /// </summary>
        ///<returns>The architecture id.</returns>
        Int32 ArchitectureId
        {
            get;
        }

        ///<summary>
        /// Returns the low-level determined module identifier.
        /// </summary>
        ///<returns>The module id.</returns>
        Int32 ModuleId
        {
            get;
        }

        ///<summary>
        /// Returns the low-level determined error identifier.
        /// </summary>
        ///<returns>The error id.</returns>
        Int32 ErrorId
        {
            get;
        }

        ///<summary>
        /// Returns a unique instance identifier.
        /// </summary>
        ///<returns>A unique instance identifier. </returns>
        String InstanceId
        {
            // Identifies this one occurrence, unlike ErrorId, which identifies the kind of error.
            get;
        }
    } // EOF: interface ISpcfException
} // EOF: namespace com.intuit.jalrato.foundations.portability
