/*
 * Exception whose error code is always CustomErrors.Code.ForceReleaseKey, so handlers can branch
 * on the code. The message and inner-exception overloads only add detail.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
  [Serializable()]
  public class ForceReleaseKeyException : CustomException
  {
    public ForceReleaseKeyException () : base (CustomErrors.Code.ForceReleaseKey)
    {}
    public ForceReleaseKeyException (string message) : base (CustomErrors.Code.ForceReleaseKey, message)
    {}
    public ForceReleaseKeyException (string message, Exception innerException) : base (CustomErrors.Code.ForceReleaseKey, message, innerException)
    {}
    /// <summary>
    /// Lets the [Serializable] exception be rebuilt from serialized data.
    /// </summary>
    protected ForceReleaseKeyException(SerializationInfo info, StreamingContext context) : base(info, context) 
    {}
  }
}
