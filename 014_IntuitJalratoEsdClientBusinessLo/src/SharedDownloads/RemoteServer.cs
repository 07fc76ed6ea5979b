/*
 * Exposes this machine's global file cache and delivery-package records to other clients through
 * .NET Remoting; it derives from MarshalByRefObject, so callers reach it through a proxy. Requests
 * carry file references as XML strings, which each method deserializes into FileReferenceData
 * before reading the cache. GetDeliveryPackages answers only when this machine is marked as the
 * shared-downloads server for the application, and returns just the packages the caller does not
 * already hold. The cache and package lookups are virtual, so a subclass can supply its own data.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Collections.Generic;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class RemoteServer : MarshalByRefObject
    {
        #region Fields and Properties

        private static ClientLogger sLog = ClientLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// When non-null, GetLastServerCheck returns this value instead of reading the
        /// delivery-target store, but only after the application's data directory has been found.
        /// </summary>
        internal DateTime? mMockLastServerCheck; 

		/// <summary>
		/// Always true; reading it through a proxy works as a reachability check.
		/// </summary>
		public bool Available
		{
			get
			{
				sLog.Info("SHAREDDOWNLOADS: RemoteServer is Available");
				return true;
			}
		}

        /// <summary>
        /// Falls back to "Unknown" if Environment.MachineName throws; RemoteServerProxy reads this
        /// right after connecting, which forces a round trip.
        /// </summary>
        public string MachineName
        {
            get
            {
                try
                {
					string name = System.Environment.MachineName;
					sLog.Info("SHAREDDOWNLOADS: Returning MachineName = " + name);
					return name;
                }
                catch (Exception e)
                {
                    sLog.Error("SHAREDDOWNLOADS: Failed to get machine name", e);
                    return "Unknown";
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deserializes the XML reference and asks the virtual overload; errors are logged and
        /// rethrown to the caller across the remoting boundary.
        /// </summary>
        public bool IsPresent(string fileReferenceXml)
        {
            try
            {
                sLog.Method(MethodInfo.GetCurrentMethod(), fileReferenceXml);

                FileReferenceData fileReference = (FileReferenceData)XmlSerializer.FromXml(new FileReferenceData(), fileReferenceXml);

                bool isPresent = IsPresent(fileReference);

				sLog.Info("SHAREDDOWNLOADS: IsPresent for " + fileReference.LocalPath + " returned " + isPresent);

                return isPresent;

            }
            catch (Exception e)
            {
                sLog.Error("SHAREDDOWNLOADS: IsPresent error", e);
                throw;
            }
        }

        protected virtual bool IsPresent(FileReferenceData request)
        {
            GlobalFileCache cache = new GlobalFileCache();
            return cache.IsPresent(request);
        }

        /// <summary>
        /// Returns the bytes GlobalFileCache.GetBytes delivers for up to count bytes from offset
        /// index; callers advance by the returned length, not by count.
        /// </summary>
        public virtual byte[] GetBytes(string fileReferenceXml, int index, int count)
        {
            try
            {
                sLog.Method(MethodInfo.GetCurrentMethod(), fileReferenceXml, index, count);
                FileReferenceData fileReference = (FileReferenceData)XmlSerializer.FromXml(new FileReferenceData(), fileReferenceXml);

				GlobalFileCache cache = new GlobalFileCache();
                byte[] bytes = cache.GetBytes(fileReference, index, count);

				sLog.Info("SHAREDDOWNLOADS: Returning " + bytes.Length + " bytes");
                return bytes;
            }
            catch (Exception e)
            {
                sLog.Error("SHAREDDOWNLOADS: GetBytes error", e);
                throw;
            }
        }

        /// <summary>
        /// Validation sits outside the try block, so a null or empty applicationId throws to the
        /// caller. A missing data directory or any later failure returns null instead.
        /// </summary>
        public virtual DateTime? GetLastServerCheck(string applicationId)
        {
            sLog.Method(MethodInfo.GetCurrentMethod(), applicationId);

            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            try
            {
                string persistenceDir = ClientDirectoryUtilities.FindApplicationDataDirectory(applicationId);

                if (persistenceDir == null)
                {
					sLog.Debug("SHAREDDOWNLOADS: Can't return last server check - app store directory doesn't exist");
                    return null;
                }

                if (mMockLastServerCheck != null)
                {
                    return mMockLastServerCheck;
                }

                var targetData = new DeliveryTargetBaseDataAccessor(persistenceDir);
                DateTime? lastServerCheck = targetData.GetLastServerCheck(applicationId);

                sLog.Info("SHAREDDOWNLOADS: Returning LastServerCheck = " + lastServerCheck);

                return lastServerCheck;
            }
            catch (Exception e)
            {
                sLog.Error("SHAREDDOWNLOADS: Failed to get last server check", e);
                return null;
            }
        }

        /// <summary>
        /// Returns XML-serialized packages whose unique ID is not in uniqueIDs, along with this
        /// machine's last server check. Example: the caller sends A and B while the store holds A,
        /// B and C, so only C's XML comes back. An empty array with a null lastServerCheck means
        /// the directory is missing, this machine is not the shared-downloads server, or no server
        /// check has been recorded.
        /// </summary>
        public string[] GetDeliveryPackages(string applicationId, string[] uniqueIDs, out DateTime? lastServerCheck)
        {
            sLog.Method(MethodInfo.GetCurrentMethod(), applicationId, uniqueIDs);

            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            ParamValidator.CheckIsNotNull(uniqueIDs, "uniqueIDs");

            try
            {
                string persistenceDir = ClientDirectoryUtilities.FindApplicationDataDirectory(applicationId);

                if (persistenceDir == null)
                {
					sLog.Debug("SHAREDDOWNLOADS: Can't return packages - app store directory doesn't exist");
                    lastServerCheck = null;
                    return new String[0];
                }

                var applicationData = new ApplicationDataAccessor(persistenceDir);
                var isSharedDownloadServer = applicationData.GetSharedDownloadsServer(applicationId);

                // if we got here we've been asked what the latest delivery packages are
                // but we are not the shared downloads server for this app so bail
                if (!isSharedDownloadServer)
                {
                    sLog.Warning("SHAREDDOWNLOADS: Not a Shared Downloads server for this app: " + applicationId);
                    lastServerCheck = null;
                    return new String[0];
                }

                // Checking ContainsKey first means duplicate IDs from the caller are ignored
                // instead of making Add throw.
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var nextId in uniqueIDs)
                {
                    if (!dictionary.ContainsKey(nextId))
                    {
                        dictionary.Add(nextId, nextId);
                    }
                }

                DeliveryTargetBaseDataAccessor data = new DeliveryTargetBaseDataAccessor(persistenceDir);
                lastServerCheck = data.GetLastServerCheck(applicationId);

                // No packages are returned until a server check has been recorded; lastServerCheck
                // is still null in that case.
                if (!lastServerCheck.HasValue)
                {
                    sLog.Warning("SHAREDDOWNLOADS: Last ServerCheck is null ");
					return new String[0];
                }

                sLog.Info("SHAREDDOWNLOADS: LastServerCheck = " + lastServerCheck);

                DeliveryPackageData[] packages = GetDeliveryPackages(persistenceDir);

                var allDs = new List<string>();

                foreach (var package in packages)
                {
                    // Comparison uses the ID form produced by Utilities.GetUniqueId, so callers
                    // must send IDs built the same way.
                    var uniqueId = Utilities.GetUniqueId(package);

                    if (!dictionary.ContainsKey(uniqueId))
                    {
                        sLog.Info("SHAREDDOWNLOADS: Passing " + uniqueId + " back to client");
                        string xml = XmlSerializer.ToXml(package);
                        allDs.Add(xml);
                    }
                }

                sLog.Info("SHAREDDOWNLOADS: Returning " + allDs.Count + " packages.");

                return allDs.ToArray();
            }
            catch (Exception e)
            {
                sLog.Error("SHAREDDOWNLOADS: GetDeliveryPackages error", e);
                throw;
            }
        }

        /// <summary>
        /// Reads the application's delivery packages from its persistence directory, passing null
        /// to the accessor unchanged.
        /// </summary>
        protected virtual DeliveryPackageData[] GetDeliveryPackages(string persistenceDir)
        {
            DeliveryPackageBaseDataAccessor data = new DeliveryPackageBaseDataAccessor(persistenceDir);
            DeliveryPackageData[] packages = data.GetDeliveryPackages(null);
            return packages;
        }

        #endregion
    }
}
