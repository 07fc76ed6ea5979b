/*
 * Exception naming a domain, parent name, name and version for which no delivery target is
 * registered; each of the four values is quoted in the message.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable.Exceptions
{
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Intuit.Jalrato.Esd.Client.Common.Exceptions;


    [Serializable()]
    public class DeliveryTargetNotFoundException : ClientModuleException
    {
        /// <summary>
        /// Deserialization constructor that the runtime formatter uses to rebuild the exception;
        /// all state is restored by the base class.
        /// </summary>
        public DeliveryTargetNotFoundException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// Adds no fields of its own and defers entirely to the base; the attribute limits callers
        /// to those holding serialization-formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public DeliveryTargetNotFoundException(string domain, string parentName, string name, string version) : base(
            "There is no registered delivery target with Domain: '" + domain + 
            "', ParentName: '" + parentName +
            "', Name: '" + name +
            "', Version: '" + version +
            "'.")
        {
        }
    }
}
