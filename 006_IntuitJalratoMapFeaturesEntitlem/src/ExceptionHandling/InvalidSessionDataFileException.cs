/*
 * Exception for an invalid session data file. It passes the SessionNotFound error code to
 * CustomException rather than a code of its own, so code-based handlers treat it like a missing
 * session.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
  [Serializable()]
  public class InvalidSessionDataFileException : CustomException
  {
    public InvalidSessionDataFileException () : base (CustomErrors.Code.SessionNotFound)
    {}
    public InvalidSessionDataFileException (string message) : base (CustomErrors.Code.SessionNotFound, message)
    {}
    public InvalidSessionDataFileException (string message, Exception innerException) : base (CustomErrors.Code.SessionNotFound, message, innerException)
    {}
    /// <summary>
    /// Deserialization constructor that restores the exception from SerializationInfo.
    /// </summary>
    protected InvalidSessionDataFileException(SerializationInfo info, StreamingContext context) : base(info, context) 
    {}
  }
}
