/*
 * Builds an application descriptor from XML text or an XML file and pushes the application's
 * Domain, Version and Name down into each of its component descriptors, so each component carries
 * its parent's identity. FromXmlFile only reads the file and hands the text to FromXml. Both
 * methods pass any failure through the logger and rethrow what it returns. ToString turns the
 * descriptor back into XML.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public sealed class ApplicationDescriptor : DeliveryTarget
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        #region Static Methods

        /// <summary>
        /// Deserialization has to finish before the loop, because the components only exist once
        /// the XML has been read. The copies go through DeliveryTarget's setters, so Domain and
        /// Version run their validation again for each component, while ParentName is stored as is.
        /// </summary>
        public static ApplicationDescriptor FromXml( string xml )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), xml );
                ParamValidator.CheckIsNotNullOrEmptyString( xml, "xml" );

                var applicationDescriptor = ( ApplicationDescriptor )SimpleXmlSerializer.FromXml( typeof( ApplicationDescriptor ), xml );
                foreach( var childInfo in applicationDescriptor.ComponentDescriptors )
                {
                    childInfo.Domain = applicationDescriptor.Domain;
                    childInfo.Version = applicationDescriptor.Version;
                    childInfo.ParentName = applicationDescriptor.Name;
                }

                return applicationDescriptor;
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        public static ApplicationDescriptor FromXmlFile( string fileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), fileName );
                ParamValidator.CheckIsNotNullOrEmptyString( fileName, "fileName" );
                return FromXml( File.ReadAllText( fileName ) );
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        #endregion

        #region Constructors

        public ApplicationDescriptor()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The property is get-only, so the collection instance created with the object is the one
        /// that callers fill and read.
        /// </summary>
        public Collection< ComponentDescriptor > ComponentDescriptors
        {
            get { return mComponentDescriptors; }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            try
            {
                return XmlSerializer.ToXml( this );
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        #endregion

        #region Member Variables

        private Collection< ComponentDescriptor > mComponentDescriptors = new Collection< ComponentDescriptor >();

        #endregion
    }
}
