/*
 * Identity of something that can be delivered: domain, name, version and an optional parent name,
 * with the platform fixed to Windows. The Domain, Name and Version setters validate the value and
 * pass any failure through the logger before rethrowing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public class DeliveryTarget
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// The constructor is internal, so derived types must come from this assembly.
        /// ApplicationDescriptor and ComponentDescriptor add their own public constructors.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        internal DeliveryTarget()
        {
        }

        #region Public Properties

        public string Domain
        {
            get { return mDomain; }

            set
            {
                try
                {
                    // A rejected value leaves the previous Domain unchanged, because the
                    // assignment comes after the check. Name and Version follow the same order.
                    ParamValidator.CheckIsNotNullOrBlankString( value, "Domain" );

                    mDomain = value;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public string ParentName
        {
            get { return mParentName; }

            set
            {
                try
                {
                    // Unlike the other setters there is no check here, so null or blank values are
                    // stored.
                    mParentName = value;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public string Name
        {
            get { return mName; }

            set
            {
                try
                {
                    ParamValidator.CheckIsNotNullOrBlankString( value, "Name" );

                    mName = value;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public string Version
        {
            get { return mVersion; }

            set
            {
                try
                {
                    ParamValidator.CheckIsNotNullOrBlankString( value, "Version" );
                    mVersion = value;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        /// <summary>
        /// Read-only and always "Windows".
        /// </summary>
        public string Platform
        {
            get { return mPlatform; }
        }

        #endregion

        #region Member Variables

        private string mDomain;
        private string mParentName;
        private string mName;
        private string mVersion;
        private readonly string mPlatform = @"Windows";

        #endregion
    }
}
