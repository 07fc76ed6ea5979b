/*
 * Exception reporting that the persistent store at a given path is not installed, with an optional
 * inner exception for the failure that revealed it. Both public constructors get their message
 * from GetMessage.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable.Exceptions
{
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Intuit.Jalrato.Esd.Client.Common.Exceptions;


    [Serializable()]
    public class PersistentStoreNotInstalledException : ClientModuleException
    {
        /// <summary>
        /// Deserialization constructor used by the runtime formatter; this class adds no state of
        /// its own to restore.
        /// </summary>
        public PersistentStoreNotInstalledException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public PersistentStoreNotInstalledException(string path) : base(GetMessage(path))
        {

        }

        public PersistentStoreNotInstalledException(string path, Exception innerException) : base(GetMessage(path), innerException)
        {
        }


        /// <summary>
        /// Shared by both constructors so the wording stays identical. For example, a path of
        /// data\store.sdf gives: The persistent store 'data\store.sdf' has not been installed.
        /// </summary>
        static private string GetMessage(String path)
        {
            return "The persistent store '" + path + "' has not been installed.";
        }
    }
}
