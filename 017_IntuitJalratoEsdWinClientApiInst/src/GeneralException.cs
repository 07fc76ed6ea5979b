/*
 * Public, concrete exception of the install API for general failures. Its constructors and
 * serialization only forward to BaseException, so it adds no data of its own. It can be raised
 * with or without a message and an inner exception.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    [Serializable]
    public class GeneralException : BaseException
    {
        #region Constructors

        [EditorBrowsable( EditorBrowsableState.Never )]
        protected GeneralException( System.Runtime.Serialization.SerializationInfo info,
                                    System.Runtime.Serialization.StreamingContext context )
            : base( info, context )
        {
        }
        
        /// <summary>
        /// Saves only the base state. As in BaseException, the attribute demands
        /// serialization-formatter permission.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( 
            System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        public GeneralException()
        {
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        public GeneralException( string message )
            : base( message )
        {
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        public GeneralException( string message, Exception ex )
            : base( message, ex )
        {
        }

        #endregion
    }
}
