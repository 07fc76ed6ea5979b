/*
 * Exception for a numeric ID that has no corresponding entry, with the ID appended to the message.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable.Exceptions
{
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Intuit.Jalrato.Esd.Client.Common.Exceptions;


    [Serializable()]
    public class UnknownIdException : ClientModuleException
    {
        /// <summary>
        /// Deserialization constructor; all state lives in the base exception.
        /// </summary>
        public UnknownIdException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The ID is appended with no trailing punctuation, so an id of 42 reads: There is no
        /// corresponding entry for ID 42
        /// </summary>
        public UnknownIdException(long id) : base("There is no corresponding entry for ID " + id)
        {

        }
    }
}
