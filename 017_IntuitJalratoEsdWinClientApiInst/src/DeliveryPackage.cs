using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.IO;

using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{

    /// <summary>
    /// Base class for installation plans and update packages.
    /// </summary>
    public abstract class DeliveryPackage
    {
        #region Private Fields

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Extended properties; lazy initialized as needed; read-only.
        /// </summary>
        private NameValueCollection mExtensionProperties;

        #endregion

        #region Internal Properties

        /// <summary>
        /// <para>Delivery package data.</para>
        /// </summary>
        internal DeliveryPackageData DeliveryPackageData { get; private set; }

        /// <summary>
        /// <para>Delivery package xml that corresponds with the delivery package data.</para>
        /// <para>This is kept since Mac only wants to talk querystring. Querystring requires that we send xml in its
        /// native form rather than a serialized form (since namespace and attributes are lost when serialized).</para>
        /// </summary>
        internal string DeliveryPackageXml { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        internal DeliveryPackage(DeliveryPackageDataReference deliveryPackageDataReference)
        {
            // Data and xml are taken from the same reference so that they stay matched.
            this.DeliveryPackageData = deliveryPackageDataReference.DeliveryPackageData;
            this.DeliveryPackageXml = deliveryPackageDataReference.DeliveryPackageXml;
        }
        #endregion

        #region Public API

        /// <summary>
        /// String identifier for the delivery package. The string is stable across version changes (versioning occurs
        /// for incrementing the localization keys).
        /// </summary>
        public string UniqueId
        {
            get
            {
                try
                {
                    // derived from DeliveryPackageData to be stable across versions
                    return this.DeliveryPackageData.GetUniqueId();
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// <para>String identifier for the delivery package that is non-versioned.</para>
        /// <para>String format: Domain~ParentName~TargetName~TargetVersion~TargetPlatform~InternalName</para>
        /// </summary>
        public string VersionIndependentId
        {
            get
            {
                try
                {
                    // Every part except ParentName must be non-empty; ParentName may be empty,
                    // which leaves two "~" next to each other.
                    ParamValidator.CheckIsNotNullOrEmptyString(this.DeliveryPackageData.Domain, "Domain");
                    ParamValidator.CheckIsNotNullOrEmptyString(this.DeliveryPackageData.DeliveryTarget.Name, "Name");
                    ParamValidator.CheckIsNotNullOrEmptyString(this.DeliveryPackageData.DeliveryTarget.Version, "Version");
                    ParamValidator.CheckIsNotNullOrEmptyString(this.DeliveryPackageData.DeliveryTarget.Platform, "Platform");
                    ParamValidator.CheckIsNotNullOrEmptyString(this.InternalName, "InternalName");
                    // Example: QB~~Pro~2015~Win~hot0 when ParentName is empty. Version numbers are
                    // left out, so the id stays the same across package versions.
                    var id = this.DeliveryPackageData.Domain + "~"
                        + this.DeliveryPackageData.DeliveryTarget.ParentName + "~"
                        + this.DeliveryPackageData.DeliveryTarget.Name + "~"
                        + this.DeliveryPackageData.DeliveryTarget.Version + "~"
                        + this.DeliveryPackageData.DeliveryTarget.Platform + "~"
                        + this.InternalName;
                    return id;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// The domain of the delivery package. Defines a grouping for similar items. Example: QB.
        /// </summary>
        public string Domain
        {
            get
            {
                try
                {
                    return this.DeliveryPackageData.Domain;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// <para>Defines the internal name of the delivery package; does not usually correspond to a displayable.</para>
        /// <para>Example: inst, hot0, ArtifactsPlatinum_R15.</para>
        /// </summary>
        public string InternalName
        {
            get
            {
                try
                {
                    return this.DeliveryPackageData.InternalName;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }
        
        /// <summary>
        /// The delivery target for the delivery package.
        /// </summary>
        public DeliveryTarget DeliveryTarget
        {
            get
            {
                try
                {
                    // A new DeliveryTarget is built on every read, so changing the result does not
                    // affect the package. Platform is not copied.
                    var deliveryTarget = new DeliveryTarget();
                    deliveryTarget.Domain = this.DeliveryPackageData.DeliveryTarget.Domain;
                    deliveryTarget.ParentName = this.DeliveryPackageData.DeliveryTarget.ParentName;
                    deliveryTarget.Name = this.DeliveryPackageData.DeliveryTarget.Name;
                    deliveryTarget.Version = this.DeliveryPackageData.DeliveryTarget.Version;
                    return deliveryTarget;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// Title used for display purposes.
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                try
                {
                    // Only the first display title entry is used; an empty list throws and is
                    // logged.
                    return this.DeliveryPackageData.DisplayTitle[0].Text;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// Increments for significant user interface changes; defined DisplayTitle.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                try
                {
                    return this.DeliveryPackageData.MajorVersion;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// Increments for minor user interface changes, messaging, and help changes; does not define DisplayTitle or
        /// User interface changes.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                try
                {
                    return this.DeliveryPackageData.MinorVersion;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// Name-value pair of arbitrary keys and values; lazy initialized.
        /// </summary>
        public NameValueCollection ExtensionProperties
        {
            get
            {
                try
                {
                    // The collection is built on first read and cached, so later changes to
                    // DeliveryPackageData.ExtensionProperties are not picked up.
                    if (this.mExtensionProperties == null)
                    {
                        this.mExtensionProperties = new NameValueCollection();
                        foreach (var extensionProperty in this.DeliveryPackageData.ExtensionProperties)
                        {
                            // NameValueCollection.Add keeps duplicate names, joining their values
                            // under one key.
                            this.mExtensionProperties.Add(extensionProperty.Name, extensionProperty.Value);
                        }
                    }
                    return this.mExtensionProperties;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// Returns DeliveryPackageFileInfo for the specified file; null if not found.
        /// </summary>
        /// <param name="fileName">File to locate.</param>
        /// <returns>DeliveryPackageFileInfo for the specified file; null if not found.</returns>
        public DeliveryPackageFileInfo GetDeliveryPackageFileInfo(string fileName)
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), fileName);
                // Linear search with case-insensitive invariant comparison; if several match, the
                // first wins. Names are stored with backslashes, so one given with forward slashes
                // is looked up in that form.
                string storedName = fileName == null ? null : fileName.Replace("/", @"\");
                foreach (var item in this.DeliveryPackageFileInfos)
                {
                    if (string.Compare(storedName, item.FileName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return item;
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        /// <summary>
        /// Require all files for download (e.g., in the event we have a corrupt or partial file).
        /// </summary>
        public void RequireAllFilesForDownload()
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
                // Setting every file marks the whole package for download again, for example after
                // a corrupt or partial download.
                foreach (var item in this.DeliveryPackageFileInfos)
                {
                    item.RequiredForDownload = true;
                }
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        /// <summary>
        /// Unrequire all files for download.
        /// </summary>
        public void UnrequireAllFilesForDownload()
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
                foreach (var item in this.DeliveryPackageFileInfos)
                {
                    item.RequiredForDownload = false;
                }
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        #endregion

        #region Internal API

        /// <summary>
        /// Sum of the size of the files to be downloaded from the delivery package (internal).
        /// </summary>
        internal long DownloadableSizeInBytes
        {
            get
            {
                try
                {
                    // Only files marked RequiredForDownload are counted, so the total changes with
                    // the Require and Unrequire calls. It is zero when nothing is required.
                    long totalFileSize = 0;
                    foreach (var item in this.DeliveryPackageFileInfos)
                    {
                        if (item.RequiredForDownload)
                        {
                            totalFileSize += item.FileSize;
                        }
                    }
                    return totalFileSize;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// The download directory for the current delivery package; set internally only.
        /// </summary>
        public string DownloadDirectory { get; internal set; }

        /// <summary>
        /// <para>List of files used to define the installation plan.</para>
        /// </summary>
        public abstract ReadOnlyCollection<DeliveryPackageFileInfo> DeliveryPackageFileInfos { get; }

        #endregion
    }

}
