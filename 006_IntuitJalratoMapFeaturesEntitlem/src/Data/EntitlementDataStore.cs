/*
 * Keeps one process-wide XML document of license entitlements in memory and mirrors it to a data
 * file through the Encryption and Signature helpers. Most public methods first take a named mutex,
 * then call UpdateIfNecessary, which creates a fresh store when the file is missing or re-reads it
 * when the file's last write time or trailing 8 bytes have changed. Each method then reads or
 * edits mDocument through XPath, using the "o" prefix bound to DataRepository.DefaultNamespace.
 * Methods that change the document end in SaveDataStore, which clears the EntitlementData cache,
 * signs and writes the file, and records its new fingerprint. Lookups that ask for an entry that
 * does not exist can install one from the Manifest's default offering terms, which writes the
 * file.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Globalization;
    using System.Text;
    using System.Collections;
using System.Collections.Generic;
    using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
    using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
    using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
    using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

	/// <summary>
	/// License information store for the Entitlement Client
	/// </summary>
    public sealed class EntitlementDataStore : DataRepository
    {
        #region Member Fields
        /// <summary>
        /// The same value becomes the Content element's Id attribute in CreateDataStore and is
        /// passed to Signature.SignDocument on every save, so both uses must keep the same string.
        /// </summary>
        private readonly string EntitlementDataStoreContentsId = "EntitlementDataStoreContents";
	    //Indexed by license number and offering code
	    private Hashtable mCachedEntitlementData = new Hashtable();
	    /// <summary>
	    /// Holds the Entitlement elements that Install created since the last create or load, under
	    /// the same "license_offering" key. GetInstalledEntitlementPairsByCoreId checks this table
	    /// to pick an XPath without the namespace prefix. It is cleared on create and load but not
	    /// on save.
	    /// </summary>
	    private Hashtable mNewEntitlementData = new Hashtable();
	    /// <summary>
	    /// Maps an offering code to the bool result of IsPresent. No code here clears it, so a
	    /// cached answer lasts for the life of the instance and survives reloads of the file.
	    /// </summary>
	    private Hashtable mPresentOfferingCodes = new Hashtable();

	    /// <summary>
	    /// Built by SystemData.GenerateSystemData when a store is created, or parsed from the
	    /// SystemData element on load. It supplies ResourceId to the resource id methods.
	    /// </summary>
	    private SystemData mSystemData = null;
        /// <summary>
        /// Base64 of the file's last 8 bytes, recorded after each save or check. It starts empty,
        /// so the first comparison against the file reports a change.
        /// </summary>
        private string mCachedHash = "";
	    /// <summary>
	    /// The file's last write time in UTC, taken alongside mCachedHash. Its MinValue start also
	    /// makes the first check report a change.
	    /// </summary>
	    private DateTime mCachedDate = DateTime.MinValue;
        /// <summary>
        /// Stays null until the first UpdateIfNecessary. Create and load replace it with a new
        /// document, so any XmlElement taken from the old document is no longer part of the store.
        /// </summary>
        private XmlDocument mDocument = null;
        /// <summary>
        /// Bound to mDocument's NameTable. It must be rebuilt each time mDocument is replaced,
        /// which is why InitializeNamespaceManager follows every new document.
        /// </summary>
        private XmlNamespaceManager mNamespaceManager = null;
        private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The shared instance handed out by GetEntitlementDataStore and dropped by
        /// ClearEntitlementDataStoreCache.
        /// </summary>
        private static EntitlementDataStore mEntitlementDataStore = null;
        private static FileInfo mEntitlementDataStoreFileInfo = null;
        public static FileInfo EntitlementDataStoreFileInfo
        {
	        // The first access resolves the path through ConfigurationUtilities. Later accesses
	        // call Refresh so that Exists and LastWriteTimeUtc reflect the disk at that moment.
	        // UpdateIfNecessary and HasFileHasBeenUpdated depend on that.
	        get
	        {
		        if (mEntitlementDataStoreFileInfo == null)
		        {
			        mEntitlementDataStoreFileInfo = ConfigurationUtilities.GetDataFileLocation("EntitlementDataStore.ecml");
		        } else
		        {
			        mEntitlementDataStoreFileInfo.Refresh();
		        }

		        return mEntitlementDataStoreFileInfo;
	        }
        }

        /// <summary>
        /// Set once from the FileInfo's FullName and never refreshed afterwards.
        /// </summary>
        private static string mEntitlementDataStoreFileName = null;
        /// <summary>
        /// Static initializers run in declaration order. Both backing fields above are already null
        /// when this runs, so the property getter resolves the path here, during type
        /// initialization. Most instance methods lock on this name.
        /// </summary>
        private static string mMutexName = General.GetMutexFileName(EntitlementDataStoreFileName);
        private static string EntitlementDataStoreFileName
        {
	        get
	        {
		        if (mEntitlementDataStoreFileName == null)
		        {
			        mEntitlementDataStoreFileName = EntitlementDataStoreFileInfo.FullName;
		        }

		        return mEntitlementDataStoreFileName;
	        }
        }

        /// <summary>
        /// Passed to each mutex acquisition in this class.
        /// </summary>
        static readonly private int mMutexRetryCount = 2;
        #endregion Member Fields

        #region Constructors
        /// <summary>
        /// The base class receives the data file's FileInfo. UpdateIfNecessary then either creates
        /// or loads the store, so mDocument and mSystemData are set before the instance is
        /// returned. The constructor is called only from GetEntitlementDataStore, while the file
        /// mutex is held.
        /// </summary>
        private EntitlementDataStore() : base(EntitlementDataStoreFileInfo)
        {
            UpdateIfNecessary();
        }
        #endregion Constructors

        #region Public Members

		/// <summary>
		/// Gets the shared entitlement data store instance, creating it when needed.
		/// </summary>
		/// <returns>The entitlement data store</returns>
        public static EntitlementDataStore GetEntitlementDataStore()
        {
            // The lock is taken before the null check, so two callers that race on the first use
            // do not both construct and load the store.
            MutexWrapper wrapper = General.GetLockedMutexOnFile(EntitlementDataStoreFileInfo, mMutexRetryCount);
            try
            {
                if (mEntitlementDataStore == null)
                {
                    mEntitlementDataStore = new EntitlementDataStore();
                }
            }
            finally
            {
                // Runs even if the constructor throws. In that case mEntitlementDataStore stays
                // null and the next call tries again.
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
            // On later calls the existing instance is returned without reloading. Each method
            // refreshes from disk itself.
            return mEntitlementDataStore;
        }

		/// <summary>
		/// Gets the shared entitlement data store for the offerings of the given manifest.
		/// </summary>
		/// <param name="manifestFileInfo">The manifest the API caller names</param>
		/// <returns>The entitlement data store</returns>
        public static EntitlementDataStore GetEntitlementDataStore(FileInfo manifestFileInfo)
        {
            // Records the manifest path through DirectoryUtilities before fetching the shared
            // instance. An instance that already exists is returned as it is, not rebuilt for the
            // new manifest.
            DirectoryUtilities.SetManifestFileLocation(manifestFileInfo.FullName);
            return GetEntitlementDataStore();
        }

		/// <summary>
		/// Drops the shared entitlement data store instance.
		/// </summary>
        public static void ClearEntitlementDataStoreCache()
        {
            // Locks on the same name the instance methods use, so the reference is not dropped in
            // the middle of one of their operations.
            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try
            {
                // Only the static reference is cleared. The next GetEntitlementDataStore builds a
                // new instance with empty caches, including mPresentOfferingCodes. Callers that
                // still hold the old instance keep using it.
                mEntitlementDataStore = null;
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

        public override void LogDetails()
        {
            // Declared outside the try so the catch can log whatever text was gathered before a
            // failure.
            StringBuilder builder = new StringBuilder();
            try{
                MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
                try 
                {
                    // Refreshes from disk first, so the log reflects the file rather than stale
                    // memory.
                    UpdateIfNecessary();
                    base.LogDetails();
                    // No line break follows this label, so the first pair is written on the same
                    // line.
                    builder.Append("Installed Entitlements:");
                    XmlNodeList entitlements = GetEntitlements();
                    foreach(XmlElement entitlement in entitlements)
                    {
                        string offeringCode = "";
                        string licenseNumber = "";
                        // Children are matched by name. An entry missing either child logs an
                        // empty string in its place.
                        foreach(XmlNode node in entitlement.ChildNodes)
                        {
                            if (node.Name == "OfferingCode")
                            {
                                offeringCode =  node.InnerText;
                            }
                            else if (node.Name == "LicenseNumber")
                            {
                                licenseNumber = node.InnerText;
                            }
                        }

                        // For license "123" and offering "ABC" this writes "123-ABC" followed by
                        // CRLF.
                        builder.AppendFormat("{0}-{1}\r\n", licenseNumber, offeringCode);
                    }
                    mLog.Info(builder.ToString());
                }
                finally
                {
                    wrapper.ReleaseMutex();
                    wrapper.Close();
                }
            }
            catch(Exception e)
            {
                // Every exception is caught here, including a failure to get the mutex, so logging
                // never throws to the caller.
                mLog.Error(
                    string.Format("Failed to get all details for entitlement data store. All I got was: {0}", builder.ToString()),
                    e);
            }
        }

		/// <summary>
		/// Returns the entitlement data for the license, if installed.  Otherwise, installs the 
		/// default offering for that license and returns its entitlement data.
		/// </summary>
		/// <param name="licenseNumber">The license number whose entitlement data we are after</param>
		/// <returns>The entitlement data</returns>
		/// <param name="offeringCode">The offering for which license information is required</param>
		public EntitlementData GetEntitlementData(string licenseNumber, string offeringCode)
        {
            // Validation happens before the lock is taken, so bad arguments fail without touching
            // the store.
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber,
                "offeringCode", offeringCode);

            EntitlementData result = null;
	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // Uses the same key format as Install and GetInstalledEntitlementPairsByCoreId.
                string cacheIndex = licenseNumber + "_" + offeringCode;
                // The Hashtable indexer returns null for a missing key, which sends the lookup to
                // the document.
                object instance = mCachedEntitlementData[cacheIndex];
                if (instance != null)
                {
                    result = (EntitlementData) instance;
                }
                else
                {
                    // With installIfNotFound true, an unknown pair is installed from the manifest
                    // defaults and saved, so a read can write the file. That save clears the cache
                    // before the Add below, so the new entry remains cached.
                    XmlElement entitlement = FindEntitlementEntry(licenseNumber, offeringCode, true);
                    EntitlementData data = new EntitlementData(entitlement);
                    mCachedEntitlementData.Add(cacheIndex, data);
                    result = data;
                }
            }
            catch (SchemaBreakException e)
            {
                // A SchemaBreakException from the lookup discards the whole store: the file is
                // deleted and recreated empty, which drops every stored entitlement and custom
                // data record. The mutex is still held here.
                mLog.Warning("Schema broke. Reinitializing data store.", e);
                EntitlementDataStoreFileInfo.Delete();
                CreateDataStore();
                // The requested pair is installed into the new, empty store. The result is not
                // added to the cache.
                XmlElement entitlement = FindEntitlementEntry(licenseNumber, offeringCode, true);
                EntitlementData data = new EntitlementData(entitlement);
                result = data;
            }
            finally 
	        {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
            return result;
        }

		/// <summary>
		/// Gets the whole resource id that identifies this system.
		/// </summary>
        public string GetIdentifiedResourceValue()
        {
	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try
            {
                UpdateIfNecessary();
                // Returns the full id with no trimming. Compare GetResourceId.
                return mSystemData.ResourceId;
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Gets the system resource id 
		/// </summary>
		/// <param name="desiredLength">The length required of the resource id</param>
		/// <returns>The last desiredLength characters of the resource id, where the id is for this machine.</returns>
        public string GetResourceId(int desiredLength)
        {
	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try
            {
                UpdateIfNecessary();
                // For a ResourceId of "ABCDEFGH" (length 8) and desiredLength 3, the code calls
                // Substring(5, 3) and returns "FGH". A length of 8 returns the whole id and 0
                // returns "". A negative value passes this check, and Substring then throws
                // ArgumentOutOfRangeException because the start lies beyond the end.
                if (desiredLength <= mSystemData.ResourceId.Length)
                {
                    return mSystemData.ResourceId.Substring(mSystemData.ResourceId.Length - desiredLength, desiredLength);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("DesiredLength", desiredLength, "DesiredLength cannot be larger than " + mSystemData.ResourceId.Length.ToString());
                }
            }
            finally 
	        {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Transfers a license from one offering code / license number combination to another.
		/// </summary>
		/// <param name="offeringCode">Offering code of the license being upgraded</param>
		/// <param name="oldLicenseNumber">Old License Number</param>
		/// <param name="newLicenseNumber">New License Number</param>
        public void TransferLicense(string offeringCode, string oldLicenseNumber, string newLicenseNumber)
        {
            ErrorUtilities.ValidateStringArguments(
                "offeringCode", offeringCode, 
                "oldLicenseNumber", oldLicenseNumber, 
                "newLicenseNumber", newLicenseNumber);

	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // Looks up the entry without installing it, so a transfer requires the old pair to
                // exist.
                XmlElement entitlement = FindEntitlementEntry(oldLicenseNumber, offeringCode, false);
                if (entitlement == null)
                {
                    throw new InvalidOperationException("The following license is not installed: " + oldLicenseNumber);
                }
                // Rewrites the LicenseNumber text in place. The entry keeps its position, terms
                // and runtime data.
                XmlNode node = entitlement.SelectSingleNode("o:LicenseNumber", mNamespaceManager);
                node.InnerText = newLicenseNumber;

                //add an OldLicenseNumber element to the license node
                XmlElement oldLicenseNumberElement = (XmlElement) mDocument.CreateNode(XmlNodeType.Element, "OldLicenseNumber", DefaultNamespace);
                // The element is created with no text, so it marks the entry but does not hold the
                // previous number. Each transfer of the same entry appends another one.
                entitlement.AppendChild(oldLicenseNumberElement);

                // The save clears the EntitlementData cache, so the entry cached under the old key
                // is not returned again.
                SaveDataStore();
            }
            finally {
                wrapper.ReleaseMutex();
			    wrapper.Close();
            }
        }

		/// <summary>
		/// Returns whether or not an entitlement is installed in the entitlement data store.
		/// </summary>
		/// <param name="licenseNumber">License number</param>
		/// <param name="offeringCode">Offering Code</param>
		/// <returns>
		/// <c>true</c> License info is installed for the offering code / license number combo, <c>false</c> otherwise
		/// </returns>
        public bool IsEntitlementInstalled(string licenseNumber, string offeringCode)
        {
            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // Null or empty arguments return false instead of throwing. The refresh above
                // still runs first.
                if ((licenseNumber == null) || (licenseNumber.Length == 0))
                {
                    return false;
                }
                if ((offeringCode == null) || (offeringCode.Length == 0))
                {
                    return false;
                }
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, false);

                return (element != null);
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

        public bool IsPresent(string offeringCode)
        {
            // The cache is checked before the mutex and the refresh. After an offering has been
            // answered once, later changes to the file or the manifest do not change the answer.
            if ( mPresentOfferingCodes.ContainsKey(offeringCode) )
            {
                return (bool)mPresentOfferingCodes[offeringCode];
            }

            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // Matches any entitlement with this offering code, whatever its license number.
                string xpath = string.Format(CultureInfo.InvariantCulture,
                    "o:Content/o:Entitlements/o:Entitlement[o:OfferingCode='{0}']",
                    offeringCode);

                XmlElement installedEntitlement = (XmlElement) mDocument.DocumentElement.SelectSingleNode(xpath, mNamespaceManager);
                bool installed;
                if( installedEntitlement == null )
                {
                    // With no stored entitlement, the Manifest decides. Both true and false
                    // answers are cached below.
                    Manifest manifest = new Manifest();
                    installed = manifest.IsPresent(offeringCode);
                }
                else
                {
                    installed = true;
                }

                mPresentOfferingCodes[offeringCode] = installed;
                return installed;
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Returns an array of licensenumber/offeringcode pairs by CorePropertySetId,
		/// Will include all offering codes associated with that core property set (including
		/// parents and children).
		/// </summary>
		/// <param name="coreId">The core property set</param>
		/// <returns>Returns the pairs that are installed.</returns>
		public InstalledEntitlementPair[] GetInstalledEntitlementPairsByCoreId(string coreId)
        {
            // CoreId must be non-empty. An entry whose CorePropertySetId differs only in case does
            // not match.
            ErrorUtilities.ValidateStringArguments(
                "CoreId", coreId);

            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                ArrayList list = new ArrayList();

                XmlNodeList entitlements = GetEntitlements();

                foreach(XmlElement entitlement in entitlements)
                {
                    // Each Entitlement is expected to contain LicenseNumber and OfferingCode. A
                    // missing one makes SelectSingleNode return null, and reading InnerText then
                    // throws.
                    string licenseNumber = entitlement.SelectSingleNode("o:LicenseNumber", mNamespaceManager).InnerText;
                    string offeringCode = entitlement.SelectSingleNode("o:OfferingCode", mNamespaceManager).InnerText;
                    string cacheIndex = licenseNumber + "_" + offeringCode;
                    object newCachedEntitlement = mNewEntitlementData[cacheIndex];
                    string xpath;
                    // Entries that Install built in this process carry terms imported from the
                    // manifest, and ImportNode keeps their namespace. The path below uses
                    // unprefixed names, which in XPath 1.0 match only elements in no namespace.
                    // Entries read from disk are matched with the "o" prefix.
                    if (newCachedEntitlement != null)
                    {
                        xpath = string.Format(CultureInfo.InvariantCulture,
                        "CertifiedOfferingTerms/OfferingTerms/CorePropertySetId");
                    }
                    else
                    {
                        xpath = string.Format(CultureInfo.InvariantCulture,
                        "o:CertifiedOfferingTerms/o:OfferingTerms/o:CorePropertySetId");
                    }
                    // The node is expected to exist for every entry. A missing node throws when
                    // InnerText is read.
                    XmlNode node = entitlement.SelectSingleNode(xpath, mNamespaceManager);
                    if (node.InnerText.Equals(coreId))
                    {
                        list.Add(new InstalledEntitlementPair(licenseNumber, offeringCode));
                    }
                }
                // Produces a typed array in document order. If nothing matches, the array is
                // empty.
                return (InstalledEntitlementPair[]) list.ToArray(typeof(InstalledEntitlementPair));
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Returns an array of licensenumber/offeringcode pairs by offering codes.
		/// </summary>
		/// <param name="offerings">Offering Code lists</param>
		/// <returns>
		/// License/Offering Code pairings that were installed
		/// </returns>
        public InstalledEntitlementPair[] GetInstalledEntitlementPairsByOfferingCodes(string[] offerings)
        {
            // The offerings array is not validated. If it is null, the inner foreach throws, but
            // only when at least one entitlement exists.
            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                ArrayList list = new ArrayList();
                XmlNodeList entitlements = GetEntitlements();
                foreach(XmlElement entitlement in entitlements)
                {
                    string licenseNumber = entitlement.SelectSingleNode("o:LicenseNumber", mNamespaceManager).InnerText;
                    string offeringCode = entitlement.SelectSingleNode("o:OfferingCode", mNamespaceManager).InnerText;
                    foreach(string offering in offerings)
                    {
                        // A case-sensitive comparison. The break adds each entitlement at most
                        // once, even when offerings repeats a code.
                        if ( offering.Equals(offeringCode) )
                        {
                            list.Add(new InstalledEntitlementPair(licenseNumber, offeringCode));
                            break;
                        }
                    }
                }
                return (InstalledEntitlementPair[]) list.ToArray(typeof(InstalledEntitlementPair));
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Gets a count of how many entitlements there are.
		/// </summary>
		/// <returns>The entitlement count</returns>
        public int GetEntitlementCount()
        {
            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                XmlNodeList entitlements = GetEntitlements();
                // Counts Entitlement elements under Content/Entitlements after the refresh.
                return entitlements.Count;
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Deletes the entitlement entry for the combination of the license
		/// number and the offering code.
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The offering code</param>
		public void DeleteEntitlementEntry(string licenseNumber, string offeringCode)
        {
            ErrorUtilities.ValidateStringArguments(
                "LicenseNumber", licenseNumber,
                "OfferingCode", offeringCode);
           
	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // No install here. An unknown pair leaves the file untouched and skips the save.
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, false);
                if (element != null) 
		        {
                    element.ParentNode.RemoveChild(element);
                    SaveDataStore();
                }
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Updates the runtime fields for the entitlement specified.
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The offering code</param>
		/// <param name="runtimeFields">The new state of the runtime fields.</param>
        public void UpdateRuntimeFields(string licenseNumber, string offeringCode, RuntimeFields runtimeFields)
        {
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber,
                "offeringCode", offeringCode);

            ErrorUtilities.ValidateArgumentsNotNull(
                "RuntimeFields", runtimeFields);
           
	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // An unknown pair is installed first, so updating runtime fields can create the
                // entitlement itself.
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, true);
                // RuntimeData is expected to exist. Install adds an empty one to every entry it
                // creates.
                XmlNode runtimeData = element.SelectSingleNode("o:RuntimeData", mNamespaceManager);
                // At most one RuntimeFields element per Owner is kept. The one already present is
                // removed before the new one is appended.
                string xpath = string.Format("o:RuntimeFields[@Owner='{0}']", runtimeFields.Owner);
                XmlNode node = runtimeData.SelectSingleNode(xpath, mNamespaceManager);
                if (node != null)
                {
                    runtimeData.RemoveChild(node);
                }

                // The serialized fields are parsed in a separate document and imported, because a
                // node must belong to mDocument before it can be appended there.
                XmlDocument document = new XmlDocument();
                document.LoadXml(runtimeFields.ToXml());
                XmlElement importedRuntimeFieldsElement = (XmlElement) mDocument.ImportNode(document.DocumentElement, true);
                runtimeData.AppendChild(importedRuntimeFieldsElement);

                SaveDataStore();
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Gets entitlement records either from the local data store or
		/// from a file generated using Exact.
		/// </summary>
		/// <param name="licenseNumber">Owner license number</param>
		/// <param name="sourcePath">Source file path if an external file is used (such as one generated with Exact)</param>
		/// <param name="userData">Place holder for out gating user data</param>
		/// <param name="hash">Place holder for out gating user data hash</param>
		/// <returns>Collection of EntitlementRecords that are owned by a license</returns>
        public List<EntitlementRecord> GetEntitlements(string licenseNumber, string sourcePath, out string userData, out string hash)
        {
            // The outputs start as null, so a license with no custom data record returns nulls.
            userData = null;
            hash = null;
            XmlNodeList entitlements = null;
            // This method takes no mutex and does not call UpdateIfNecessary. Unlike most methods,
            // it reads whatever mDocument currently holds.
            ErrorUtilities.ValidateStringArguments("licenseNumber", licenseNumber);
			string xpath = string.Format(CultureInfo.InvariantCulture,
				"o:Content/o:Entitlements/o:Entitlement[o:LicenseNumber='{0}']",
				licenseNumber);
            // A null sourcePath reads the local store. Any other value reads an external encrypted
            // file instead.
            if (sourcePath == null)
            {
                entitlements = mDocument.DocumentElement.SelectNodes(xpath, mNamespaceManager);
                // This public overload takes the mutex for the custom data read.
                GetCustomData(licenseNumber, out userData, out hash);
            }
            else
            {
                // The external file is decrypted, parsed with whitespace preserved, and passed to
                // the same signature check used on load before any node is read from it.
                string documentContents = Encryption.DecryptFile(new FileInfo(sourcePath));
                XmlDocument entitlementDoc = new XmlDocument();
                entitlementDoc.PreserveWhitespace = true;
                entitlementDoc.LoadXml(documentContents);
                Signature.CheckDocumentSignature(entitlementDoc, Signature.Signer.EntitlementClient);
                // Reuses the store's namespace manager, so the external file's elements are
                // matched against DefaultNamespace.
                entitlements = entitlementDoc.DocumentElement.SelectNodes(xpath, mNamespaceManager);
                GetCustomData(
					entitlementDoc.DocumentElement, 
					mNamespaceManager, 
					licenseNumber, 
					out userData, 
					out hash);
	        }

            List<EntitlementRecord> list = new List<EntitlementRecord>();
            foreach(XmlElement entitlementNode in entitlements)
            {
                // Each record is built from the element's OuterXml, so the returned list does not
                // refer back to either document.
                EntitlementRecord record = new EntitlementRecord(entitlementNode.OuterXml);
                list.Add(record);
            }

            return list;
        }

		/// <summary>
		/// Save entitlement records to the local data store.
		/// </summary>
		/// <param name="entitlements">Entitlements</param>
		/// <param name="userData">Gating User Data</param>
		/// <param name="hash">Hash of gating user data</param>
        public void SaveEntitlements(List<EntitlementRecord> entitlements, string userData, string hash)
        {
            ErrorUtilities.ValidateArgumentsNotNull(
                 "entitlements", entitlements);

	        // No UpdateIfNecessary is called. The records are merged into the in-memory document,
	        // and that document is what gets written over the file.
	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
	            // The Entitlements container is expected to exist. CreateDataStore always writes
	            // one.
	            XmlElement entitlementsElement = (XmlElement)mDocument.DocumentElement.SelectSingleNode("o:Content/o:Entitlements", mNamespaceManager);
                foreach(EntitlementRecord entitlement in entitlements)
                {
                    XmlDocument document = new XmlDocument();
                    // Whitespace is preserved so the imported markup keeps the record's text
                    // exactly as given.
                    document.PreserveWhitespace = true;
                    document.LoadXml(entitlement.ToString());

			        string xpath = string.Format(CultureInfo.InvariantCulture,
				        "o:Entitlement[o:OfferingCode='{0}'][o:LicenseNumber='{1}']",
				        entitlement.OfferingCode, 
                        entitlement.LicenseNumber);

			        // An existing entry for the same offering and license is removed, and the new
			        // one is appended at the end, so replaced entries move to the end of the list.
			        XmlNode oldEntitlementElement = entitlementsElement.SelectSingleNode(xpath, mNamespaceManager);
			        if (oldEntitlementElement != null)
			        {
				        entitlementsElement.RemoveChild(oldEntitlementElement);
			        }

			        XmlNode newEntitlementElement = mDocument.ImportNode(document.DocumentElement, true);

			        entitlementsElement.AppendChild(newEntitlementElement);
                }

                // When there are records and user data, the custom data is filed under the first
                // record's license number. SetCustomData ends in its own save. Otherwise the save
                // happens below, so either way the file is written once.
                if (entitlements.Count > 0 && userData != null )
                {
                    SetCustomData( 
                        ((EntitlementRecord) entitlements[0]).LicenseNumber, 
                        userData, hash);
			    }
                else
                {
                    SaveDataStore();
                }
	        }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Sets custom gating data.
		/// </summary>
		/// <param name="licenseNumber">The license which owns the data</param>
		/// <param name="userData">The user gating data</param>
		/// <param name="hash">The hash of the user gating data</param>
        public void SetCustomData(string licenseNumber, string userData, string hash)
        {
            // The license number must be non-empty and userData non-null, though empty text is
            // allowed. A null hash is also allowed.
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber);
            ErrorUtilities.ValidateArgumentsNotNull(
                "userData", userData);

	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
				// CustomDataRecords is created under Content on first use. CreateDataStore does
				// not write it.
				XmlElement customDataRecords = (XmlElement)mDocument.DocumentElement.SelectSingleNode("o:Content/o:CustomDataRecords", mNamespaceManager);
				if (customDataRecords == null)
				{
					// New elements take the document element's namespace, so the "o" XPath queries
					// find them.
					customDataRecords = mDocument.CreateElement("CustomDataRecords", mDocument.DocumentElement.NamespaceURI);
					XmlElement content = (XmlElement)mDocument.DocumentElement.SelectSingleNode("o:Content", mNamespaceManager);
					content.AppendChild(customDataRecords);
				}

				string xpath = string.Format(
					CultureInfo.InvariantCulture,
					"o:CustomDataRecord[o:LicenseNumber='{0}']",
					licenseNumber);


				// One record is kept per license. An existing record is removed, not merged.
				XmlNode oldCustomDataRecord = customDataRecords.SelectSingleNode(xpath, mNamespaceManager);
                if (oldCustomDataRecord != null)
                {
                    customDataRecords.RemoveChild(oldCustomDataRecord);
                }
                XmlElement customDataRecord = mDocument.CreateElement("CustomDataRecord", mDocument.DocumentElement.NamespaceURI);
                XmlElement customDataLicenseNumber = mDocument.CreateElement("LicenseNumber", mDocument.DocumentElement.NamespaceURI);
                customDataLicenseNumber.InnerText = licenseNumber;
                customDataRecord.AppendChild(customDataLicenseNumber);
                XmlElement customDataData = mDocument.CreateElement("CustomData", mDocument.DocumentElement.NamespaceURI);
                // The data is stored as Base64 of its UTF-8 bytes. For example, "hi" becomes the
                // bytes 0x68 0x69 and is stored as "aGk=".
                byte[] bytesToEncode = Encoding.UTF8.GetBytes(userData);
                XmlText basedCustomDataData = mDocument.CreateTextNode(Convert.ToBase64String(bytesToEncode));
                customDataData.AppendChild(basedCustomDataData);
                customDataRecord.AppendChild(customDataData);
                XmlElement customDataHash = mDocument.CreateElement("CustomDataHash", mDocument.DocumentElement.NamespaceURI);
                // A null hash leaves CustomDataHash empty, and GetCustomData reads that back as ""
                // rather than null.
                if (hash != null) 
                {
                    byte[] hashBytes = Encoding.UTF8.GetBytes(hash);
                    XmlText basedHash = mDocument.CreateTextNode(Convert.ToBase64String(hashBytes));
                    customDataHash.AppendChild(basedHash);
                }
                customDataRecord.AppendChild(customDataHash);
                customDataRecords.AppendChild(customDataRecord);
                SaveDataStore();
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Removes custom user data.
		/// </summary>
		/// <param name="licenseNumber">The owner of the user data</param>
        public void RemoveCustomData(string licenseNumber)
        {
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber);

	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                // Matches the record by exact license text. If no record exists, nothing is
                // written.
                string xpath = string.Format(
                     CultureInfo.InvariantCulture,
                     "o:Content/o:CustomDataRecords/o:CustomDataRecord[o:LicenseNumber='{0}']",
                     licenseNumber);
                XmlNode customDataRecordToRemove = mDocument.DocumentElement.SelectSingleNode(xpath, mNamespaceManager);
                if (customDataRecordToRemove != null)
                {
                    customDataRecordToRemove.ParentNode.RemoveChild(customDataRecordToRemove);
                    SaveDataStore();
                }
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Gets the custom user data.
		/// </summary>
		/// <param name="licenseNumber">The license number that owns the data</param>
		/// <param name="userData">The user data gating data</param>
		/// <param name="hash">The hash of the user gating data</param>
        public void GetCustomData(string licenseNumber, out string userData, out string hash)
        {
            // The outputs are set before validation because a method must assign its out
            // parameters before it returns normally.
            userData = null;
            hash = null;

            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber);

	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
				// Reads the in-memory document without a refresh, while holding the mutex.
				GetCustomData(
					mDocument.DocumentElement, 
					mNamespaceManager, 
					licenseNumber, 
					out userData, 
					out hash); 
            }
            finally 
			{
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Gets the custom gating data.
		/// </summary>
		/// <param name="docElement">Document element</param>
		/// <param name="namespaceManager">Namespace manager for the document element</param>
		/// <param name="licenseNumber">License number owning the data</param>
		/// <param name="userData">The custom gating data</param>
		/// <param name="hash">The hash of the custom gating data</param>
		private void GetCustomData(XmlElement docElement, XmlNamespaceManager namespaceManager, string licenseNumber, out string userData, out string hash)
		{
			// Shared by the local path and the external file path. A missing record or missing
			// child leaves the output null.
			userData = null;
			hash = null;

			// Only the first record whose LicenseNumber matches is read.
			string xpath = string.Format(CultureInfo.InvariantCulture,
				"o:Content/o:CustomDataRecords/o:CustomDataRecord[o:LicenseNumber='{0}']",
				licenseNumber);
			XmlNode customDataRecord = docElement.SelectSingleNode(xpath, namespaceManager);
			if (customDataRecord != null)
			{
				// Child elements are told apart by name. Unknown children, including
				// LicenseNumber, are ignored.
				foreach(XmlElement element in customDataRecord.ChildNodes)
				{
					if (element.Name == "CustomData")
					{
	                    // A CDATA first child is returned as raw text, the older format. Otherwise
	                    // the text is decoded from Base64 and UTF-8, so "aGk=" gives "hi". An
	                    // element with no content yields "".
	                    if (element.FirstChild != null)
	                    {
							//backwards compatiblity.
	                        if (element.FirstChild is XmlCDataSection)
	                        {
	                            userData = element.InnerText;
	                        }
							else if( element.InnerText != null )
							{
								byte[] bytes = Convert.FromBase64String(element.InnerText);
								userData = Encoding.UTF8.GetString(bytes);
	                        }
                        }
                        else
                        {
                            userData = "";
                        }
                    } 
                    else if (element.Name == "CustomDataHash")
                    {
                        // Decoded the same way as CustomData. The empty element that SetCustomData
                        // writes for a null hash yields "" here.
                        if (element.FirstChild != null) 
                        {
                            //backwards compatibility
                            if (element.FirstChild is XmlCDataSection) 
                            {
                                hash = element.InnerText;
                            }
                            else if( element.InnerText != null )
                            {
                                byte[] bytes = Convert.FromBase64String(element.InnerText);
                                hash = Encoding.UTF8.GetString(bytes);
                            }
                        }
                        else
                        {
                            hash = "";
                        }
                    }
                }
            }
        }
        #endregion Public Members

        #region Private Members
		/// <summary>
		/// Finds the entitlement entry.
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The offering code</param>
		/// <param name="installIfNotFound">if set to <c>true</c> [install if not found].  Otherwise will just return null.</param>
		/// <returns>
		/// An xml element representing an entitlement node.
		/// </returns>
        private XmlElement FindEntitlementEntry(string licenseNumber, string offeringCode, bool installIfNotFound)
        {

            // Both values are placed inside single quotes in the XPath. Both predicates must match
            // on the same Entitlement element.
            string xpath = string.Format(CultureInfo.InvariantCulture,
                "o:Content/o:Entitlements/o:Entitlement[o:OfferingCode='{0}'][o:LicenseNumber='{1}']",
                offeringCode,
                licenseNumber);
            
            // If the document holds duplicate entries, the first in document order is returned.
            XmlElement entitlement = (XmlElement) mDocument.DocumentElement.SelectSingleNode(xpath, mNamespaceManager);
            // Only when asked to does a miss turn into an install. Otherwise the caller receives
            // null.
            if (installIfNotFound && entitlement == null)
            {
                entitlement = Install(licenseNumber, offeringCode);
            }

            return entitlement;
        }

		/// <summary>
		/// Installs a new entitlement entry for the license number and offering code combination.
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The offering code</param>
		/// <returns>
		/// An xml element representing an entitlement node.
		/// </returns>
        private XmlElement Install(string licenseNumber, string offeringCode)
        {
            mLog.Info(string.Format(CultureInfo.InvariantCulture, "Installing license number {0}, offering code {1}",
                licenseNumber,
                offeringCode));
            // Not installed, grab and return the default
            Manifest manifest = new Manifest();
            // Fetches the manifest's default terms for the offering. An unknown offering throws
            // before anything is added or saved.
            XmlElement certifiedOfferTerm = manifest.GetCertifiedOfferingTerm(offeringCode);
            
            if (certifiedOfferTerm == null)
            {
                throw new UnknownOfferingCodeException("Unable to find offering code " + offeringCode);
            }

            // Builds the entry's children in this order: LicenseNumber, OfferingCode, the imported
            // terms, then RuntimeData.
            XmlElement entitlement = mDocument.CreateElement("Entitlement", mDocument.DocumentElement.NamespaceURI);
            XmlElement licenseNumberNode = mDocument.CreateElement("LicenseNumber", mDocument.DocumentElement.NamespaceURI);
            licenseNumberNode.InnerText = licenseNumber;
            entitlement.AppendChild(licenseNumberNode);
            XmlElement offeringCodeNode = mDocument.CreateElement("OfferingCode", mDocument.DocumentElement.NamespaceURI);
            offeringCodeNode.InnerText = offeringCode;
            entitlement.AppendChild(offeringCodeNode);
            // ImportNode with deep true copies the manifest element into mDocument together with
            // its namespace.
            XmlNode importedTermsNode = mDocument.ImportNode(certifiedOfferTerm, true);
            entitlement.AppendChild(importedTermsNode);

            string xml = string.Format(CultureInfo.InvariantCulture, "<RuntimeData xmlns=\"{0}\"></RuntimeData>",
                DataRepository.DefaultNamespace);
            // ReplaceEntitlementNode adds the empty RuntimeData and calls SaveDataStore. The entry
            // is not attached to the document yet, so that first write does not include it. The
            // save below writes the file again with the entry included.
            ReplaceEntitlementNode(entitlement, xml);

            XmlElement entitlements = (XmlElement) mDocument.DocumentElement.SelectSingleNode("o:Content/o:Entitlements", mNamespaceManager);
            // New entries are appended after all existing ones.
            entitlements.AppendChild(entitlement);

            // Records the element so GetInstalledEntitlementPairsByCoreId selects its terms
            // without the prefix. An existing record for the same key is left in place.
            string cacheIndex = licenseNumber + "_" + offeringCode;
            object instance = mNewEntitlementData[cacheIndex];
            if (instance == null)
            {
                mNewEntitlementData.Add(cacheIndex, entitlement);
            }
            // This save also clears the EntitlementData cache.
            SaveDataStore();

            return entitlement;
        }

        private void UpdateIfNecessary()
        {
            // A missing file produces a brand new store and discards the in-memory document. An
            // existing file goes through LoadDataStore, which returns early when nothing has
            // changed.
            if (! EntitlementDataStoreFileInfo.Exists)
            {
                CreateDataStore();
            }
            else
            {
                LoadDataStore();
            }
        }

        private XmlNodeList GetEntitlements()
        {
            string xpath = string.Format(CultureInfo.InvariantCulture,
                "o:Content/o:Entitlements/o:Entitlement");

            // Returns the Entitlement elements in document order. The list is empty when there are
            // none.
            XmlNodeList entitlements = mDocument.DocumentElement.SelectNodes(xpath, mNamespaceManager);
            return entitlements;
        }

		/// <summary>
		/// Persists the entitlement data store available within the xml document object to the file system
		/// </summary>
        private void SaveDataStore()
        {
            // Cleared first, so every EntitlementData is rebuilt from the saved document on its
            // next read.
            mCachedEntitlementData.Clear();
            // The document is signed before it is serialized, so the signing changes are included
            // in the bytes that are written.
            Signature.SignDocument(mDocument, EntitlementDataStoreContentsId);
            Encryption.EncryptDataIntoFile(mDocument.OuterXml, EntitlementDataStoreFileInfo);
            // Records the fingerprint of this process's own write. Without it, the next
            // LoadDataStore would see the change and re-read the file it just wrote.
            GetUpdateInfo(EntitlementDataStoreFileInfo, out mCachedHash, out mCachedDate);
        }

		/// <summary>
		/// Creates an empty entitlement data store and persists it to the file system
		/// </summary>
		private void CreateDataStore()
        {
            // A new store starts with both caches empty. mPresentOfferingCodes is not touched.
            mCachedEntitlementData.Clear();
            mNewEntitlementData.Clear();

            StringBuilder builder = new StringBuilder();
            builder.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            builder.Append("<EntitlementDataStore ");
            builder.AppendFormat(CultureInfo.InvariantCulture, "xmlns=\"{0}\" ",
                DataRepository.DefaultNamespace);
            builder.Append(">");

            // Stamped with the current UTC time each time a store is created.
            Info info = new Info(1, 0, 1, DateTime.UtcNow); 
            builder.Append(info.ToXml());
            
            // The Content element carries the Id that SaveDataStore passes to the signing call.
            builder.AppendFormat("<Content Id=\"{0}\">", EntitlementDataStoreContentsId);

            // A new SystemData is generated every time the store is recreated, including after a
            // SchemaBreakException reset.
            mSystemData = SystemData.GenerateSystemData();
            builder.Append(mSystemData.ToXml());
            // The store starts with no entitlements and no CustomDataRecords element.
            // SetCustomData adds that element on demand.
            builder.AppendFormat("<Entitlements></Entitlements></Content>");
            builder.Append("</EntitlementDataStore>");

            mDocument = new XmlDocument();
            // Whitespace is preserved here, as on load, so the document keeps its text exactly as
            // it was built.
            mDocument.PreserveWhitespace = true;
            mDocument.LoadXml(builder.ToString());
            // The namespace manager is rebuilt for the new document's NameTable before
            // SaveDataStore runs.
            InitializeNamespaceManager();

            SaveDataStore();
        }

        private void GetUpdateInfo(FileInfo fileInfo, out string hash, out DateTime lastWrite)
        {
            //Last 8 bytes are a hash of the stream.
            using (FileStream stream = new FileStream(EntitlementDataStoreFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The stream is opened with ReadWrite sharing, so the read works while another
                // handle has the file open.
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Seeks 8 bytes back from the end. A file shorter than 8 bytes makes Seek
                    // throw an IOException. The 8 bytes Base64-encode to 12 characters.
                    stream.Seek(-8, SeekOrigin.End);
                    byte[] lastHashBits = reader.ReadBytes(8);
                    hash = Convert.ToBase64String(lastHashBits);
                }
            }
            // Taken from the FileInfo passed in. Callers pass EntitlementDataStoreFileInfo, whose
            // getter has just refreshed it.
            lastWrite = fileInfo.LastWriteTimeUtc;
        }
        
        /// <summary>
        /// Reports a change when either the write time or the trailing bytes differ. The stored
        /// fingerprint is replaced in every case, so each change is reported only once.
        /// </summary>
        private bool HasFileHasBeenUpdated(FileInfo fileInfo)
        {
            bool hasBeenUpdated = false;
            string newHash;
            DateTime newDate;
            GetUpdateInfo(fileInfo, out newHash, out newDate);

            // An exact comparison. The first check after construction always differs from
            // MinValue.
            if (newDate.CompareTo(mCachedDate) != 0)
            {
                hasBeenUpdated = true;
            }
            if (newHash != mCachedHash)
            {
                hasBeenUpdated = true;
            }
            // Updated even when nothing changed, so later calls compare against the newest values.
            mCachedDate = newDate;
            mCachedHash = newHash;

            return hasBeenUpdated;
        }

		/// <summary>
		/// Loads the entitlement data store from the file system.
		/// </summary>
        private void LoadDataStore()
        {
            // See if there is an inconsistency between the in-memory XmlDocument and the file on disk
            if (! HasFileHasBeenUpdated(EntitlementDataStoreFileInfo) && mDocument != null)
            {
                // Nothing to do
                return;
            }

            // First make an Xml document
            string documentContents = Encryption.DecryptFile(EntitlementDataStoreFileInfo);
            
            // Now Clear the cache, and reinit the document object
            mCachedEntitlementData.Clear();
            // Clears the install records along with the EntitlementData cache, because every
            // element they point to belongs to the document being replaced.
            mNewEntitlementData.Clear();

            // Entitlement elements taken from the previous document are no longer part of the
            // store after this replacement.
            mDocument = new XmlDocument();
            mDocument.PreserveWhitespace = true;
            mDocument.LoadXml(documentContents);
            
            // Runs on the freshly parsed document before any of its contents are used.
            Signature.CheckDocumentSignature(mDocument, Signature.Signer.EntitlementClient);
            mDocument.PreserveWhitespace = true;
            // The namespace manager must be rebuilt before the XPath queries below, because it is
            // tied to the new NameTable.
            InitializeNamespaceManager();
			// Content is expected to exist. Every document that CreateDataStore writes has it.
			XmlNode contentNode = mDocument.DocumentElement.SelectSingleNode("o:Content", mNamespaceManager);
			XmlNode systemdataNode = contentNode.SelectSingleNode("o:SystemData", mNamespaceManager);
			//backwards compatibility
            if (systemdataNode == null)
            {
                // Handles files with SystemData directly under the root. It is moved into Content
                // in memory only, and the file on disk keeps the old layout until the next save.
                systemdataNode = mDocument.DocumentElement.SelectSingleNode("o:SystemData", mNamespaceManager);
                XmlNode removedSystemdataNode = mDocument.DocumentElement.RemoveChild(systemdataNode);
                systemdataNode = contentNode.AppendChild(removedSystemdataNode);
            }
			mSystemData = new SystemData((XmlElement) systemdataNode);
            // Validation runs on every reload, not just the first.
            mSystemData.Validate();
        }

		/// <summary>
		/// Initializes the namespace manager based on the document object.
		/// </summary>
        private void InitializeNamespaceManager()
        {
            mNamespaceManager = new XmlNamespaceManager(mDocument.NameTable);
            // Binds the "o" prefix used in every XPath in this class to
            // DataRepository.DefaultNamespace.
            mNamespaceManager.AddNamespace("o", DataRepository.DefaultNamespace);
        }
        #endregion Private Members

        #region Comparison
        public override int CompareTo(FileInfo file)
        {
            ErrorUtilities.ValidateArgumentsNotNull(
                "File", file);
	        MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            int result;
            try 
            {
                // Refreshes from disk under the mutex before the base class performs the
                // comparison.
                UpdateIfNecessary();
                result = base.CompareTo(file);
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
            return result;
        }
        #endregion Comparison

        #region Overrides
		/// <summary>
		/// Overrides the default resource value.
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The offering code of the license</param>
		/// <param name="validationCode">Validation code for the overrides</param>
		/// <param name="resourceValue">New resource value</param>
        public void OverrideDefaultResourceValue(string licenseNumber, string offeringCode, string validationCode, string resourceValue)
        {
            // The resource value itself is not validated. Null is passed straight to the overrides
            // object.
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber,
                "offeringCode", offeringCode,
                "ValidationCode", validationCode);

            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // Installs the pair if it is missing, so overriding can create the entitlement.
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, true);
                // Existing overrides are loaded and amended. Otherwise a new, empty set is
                // started.
                XmlElement existingOverrides = (XmlElement) element.SelectSingleNode("o:OverriddenLicenseTerms", mNamespaceManager);
                OverriddenLicenseTerms overrides;
                if (existingOverrides != null)
                {
                    overrides = new OverriddenLicenseTerms(licenseNumber, offeringCode, existingOverrides);
                }
                else
                {
                    overrides = new OverriddenLicenseTerms();
                }

                overrides.ValidationCode = validationCode;
                overrides.DefaultResourceValue = resourceValue;
                // ReplaceEntitlementNode finds the element to replace by the name of ToXml's root
                // element, and it saves the file.
                ReplaceEntitlementNode(element, overrides.ToXml());
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Overrides a property.
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The offering code of the license/entitlement information</param>
		/// <param name="property">The property to override</param>
        public void OverrideProperty(string licenseNumber, string offeringCode, Property property)
        {
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber,
                "offeringCode", offeringCode);
            ErrorUtilities.ValidateArgumentsNotNull(
                "Property", property);

            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, true);
                XmlElement existingOverrides = (XmlElement) element.SelectSingleNode("o:OverriddenLicenseTerms", mNamespaceManager);
                OverriddenLicenseTerms overrides;
                if (existingOverrides != null)
                {
                    overrides = new OverriddenLicenseTerms(licenseNumber, offeringCode, existingOverrides);
                }
                else
                {
                    overrides = new OverriddenLicenseTerms();
                }

                // Each call writes the file once. Use OverrideProperties to set several properties
                // with a single write.
                overrides.SetProperty(property);
                ReplaceEntitlementNode(element, overrides.ToXml());
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Updates the license's certified license terms.
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The license's offering code</param>
		/// <param name="certifiedLicenseTerms">The certified license terms</param>
		/// <param name="cltLicenseNumber">Place holder to put the clt license number for the entitlement</param>
        public void UpdateCertifiedLicenseTerms(string licenseNumber, string offeringCode, XmlElement certifiedLicenseTerms, out string cltLicenseNumber)
        {
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber,
                "offeringCode", offeringCode);
            ErrorUtilities.ValidateArgumentsNotNull(
                "CertifiedLicenseTerms", certifiedLicenseTerms);

            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                // Installs the pair if it is missing before the terms are applied.
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, true);

                // Any overrides are removed first, so new certified terms always leave the entry
                // without overrides.
                XmlNode oldOverrides = element.SelectSingleNode("o:OverriddenLicenseTerms", mNamespaceManager);
                if (oldOverrides != null)
                {
                    element.RemoveChild(oldOverrides);
                }

                // Terms without a Signature element are not imported. Any existing element with
                // the same name has already been removed, and the save still runs, so unsigned
                // terms clear the old ones.
                ReplaceEntitlementNode(element, certifiedLicenseTerms);

                // The first LicenseTerms/LicenseNumber in the supplied terms is expected to exist.
                // It is returned even when the terms were not imported above.
                XmlNodeList results = certifiedLicenseTerms.SelectNodes("o:LicenseTerms/o:LicenseNumber", mNamespaceManager);
                cltLicenseNumber = results[0].InnerText;
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Deletes certified license terms.
		/// </summary>
		/// <param name="licenseNumber">The license's license number</param>
		/// <param name="offeringCode">The license's offering code</param>
        public void DeleteCertifiedLicenseTerms(string licenseNumber, string offeringCode)
        {
            ErrorUtilities.ValidateStringArguments("licenseNumber", licenseNumber, "offeringCode", offeringCode);
        
            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();

                mLog.Info(string.Format(CultureInfo.InvariantCulture,
                    "Deleting license information for license number {0}, offering code {1}",
                    licenseNumber,
                    offeringCode));

                // A missing pair or missing terms is not an error. The file is still rewritten
                // below in either case.
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, false);
                if (element != null) 
                {
                    XmlNode certifiedLicenseTerms = element.SelectSingleNode("o:CertifiedLicenseTerms", mNamespaceManager);
                    if (certifiedLicenseTerms != null)
                    {
                        element.RemoveChild(certifiedLicenseTerms);
                    }
                }
                SaveDataStore();
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Deletes the overridden license terms.
		/// </summary>
		/// <param name="licenseNumber">The license's license number</param>
		/// <param name="offeringCode">The license's offering code</param>
        public void DeleteOverriddenLicenseTerms(string licenseNumber, string offeringCode)
        {
            ErrorUtilities.ValidateStringArguments("licenseNumber", licenseNumber, 
                "offeringCode", offeringCode);

            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();

                mLog.Info(
                    string.Format(CultureInfo.InvariantCulture,
                    "Deleting overrides for license number {0}, offering code {1}",
                    licenseNumber,
                    offeringCode));

                // Same pattern as DeleteCertifiedLicenseTerms, applied to OverriddenLicenseTerms.
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, false);
                if (element != null) 
                {
                    XmlNode overrides = element.SelectSingleNode("o:OverriddenLicenseTerms", mNamespaceManager);
                    if (overrides != null)
                    {
                        element.RemoveChild(overrides);
                    }
                }
                // Saves even when nothing was removed.
                SaveDataStore();
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Overrides a bunch of properties simultaneously (one disk file write)
		/// </summary>
		/// <param name="licenseNumber">The license number</param>
		/// <param name="offeringCode">The license's offering code</param>
		/// <param name="properties">List of properties to override</param>
        public void OverrideProperties(string licenseNumber, string offeringCode, ArrayList properties)
        {
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber,
                "offeringCode", offeringCode);
            ErrorUtilities.ValidateArgumentsNotNull(
                "properties", properties);

            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, true);
                XmlElement existingOverrides = (XmlElement) element.SelectSingleNode("o:OverriddenLicenseTerms", mNamespaceManager);
                OverriddenLicenseTerms overrides;
                if (existingOverrides != null)
                {
                    overrides = new OverriddenLicenseTerms(licenseNumber, offeringCode, existingOverrides);
                }
                else
                {
                    overrides = new OverriddenLicenseTerms();
                }

                // Each item is cast to Property as it is read, so any other type in the list
                // throws. All changes go through the single write below.
                foreach( Property property in properties )
                {
                    overrides.SetProperty(property);
                }
                ReplaceEntitlementNode(element, overrides.ToXml());
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

        /// <summary>
        /// Removes the overridden properties whose ModelTypeId the map reports as present. If the
        /// entry has no overrides, nothing is written here, though a missing pair is still
        /// installed and saved.
        /// </summary>
        public void RemoveOverriddenLicenseTermsPropertiesOnList(string licenseNumber, string offeringCode, PropertyTypeIndexMap propertyIndexMap)
        {
            ErrorUtilities.ValidateStringArguments(
                "licenseNumber", licenseNumber,
                "offeringCode", offeringCode);

            ErrorUtilities.ValidateArgumentsNotNull(
                "propertyIndexMap", propertyIndexMap);

            
            MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
            try 
            {
                UpdateIfNecessary();
                XmlElement element = FindEntitlementEntry(licenseNumber, offeringCode, true);
                XmlElement existingOverrides = (XmlElement)element.SelectSingleNode("o:OverriddenLicenseTerms", mNamespaceManager);
                if (existingOverrides != null)
                {
                    OverriddenLicenseTerms overrides = new OverriddenLicenseTerms(licenseNumber, offeringCode, existingOverrides);
                    Properties props = overrides.GetProperties();

                    // Matches are collected first and removed in a second pass, so the properties
                    // collection is not changed while it is being enumerated.
                    ArrayList removeList = new ArrayList();
                    foreach (Property property in props)
                    {
                        if (propertyIndexMap.IsPropertyPresent(property.ModelTypeId))
                            removeList.Add(property);
                    }

                    foreach (Property property in removeList)
                        overrides.RemoveProperty(property);

                    ReplaceEntitlementNode(element, overrides.ToXml());
                }
            }
            finally
            {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
        }

		/// <summary>
		/// Replaces an entitlement node in memory with new entitlement node information.
		/// </summary>
		/// <param name="entitlement">Placeholder for the entitlement xml</param>
		/// <param name="xml">Source Xml for the entitlement information</param>
        private void ReplaceEntitlementNode(XmlElement entitlement, string xml)
        {
            // Parses the XML in a separate document and passes its root to the element overload,
            // which imports it.
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            ReplaceEntitlementNode(entitlement, document.DocumentElement);
        }

		/// <summary>
		/// Replaces a node within an entitlement element in memory.
		/// </summary>
		/// <param name="entitlement">Placeholder for the entitlement element</param>
		/// <param name="node">Node that will replace an existing node (or be added for the first time)</param>
        private void ReplaceEntitlementNode(XmlElement entitlement, XmlElement node)
        {
            // Finds the existing child by the new node's name under the "o" prefix. Only the first
            // match is removed.
            XmlNode entitlementNode = entitlement.SelectSingleNode("o:" + node.Name, mNamespaceManager);
            if (entitlementNode != null)
            {
                entitlement.RemoveChild(entitlementNode);
            }
            // Certified license terms are only imported when they carry a signature.
            if((node.Name.Equals("CertifiedLicenseTerms") && (node.GetElementsByTagName("Signature").Count > 0))||
                (!node.Name.Equals("CertifiedLicenseTerms")))
            {
                // ImportNode copies the node into mDocument so it can be appended. A signature is
                // detected by any descendant element named Signature.
                XmlElement importedNode = (XmlElement) mDocument.ImportNode(node, true);
                entitlement.AppendChild(importedNode);
            }
            // Saves after every replacement, including when Install calls this before its new
            // entry is attached to the document.
            SaveDataStore();
        }
        #endregion Overrides

        /// <summary>
		/// Copies the entitlement data store to the target path.
		/// </summary>
		/// <param name="targetPath">Target path to copy to.</param>
        public void CopyLocalDataStoreFile(string targetPath)
		{
			ErrorUtilities.ValidateStringArguments(
                "targetPath", targetPath);
			MutexWrapper wrapper = General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);

            try 
            {
				// A read-only target is reset to Normal, which clears all of its other attributes
				// as well, so the overwrite does not fail.
				if (File.Exists(targetPath) && (File.GetAttributes(targetPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					File.SetAttributes(targetPath, FileAttributes.Normal);
				}

				// Copies the file as it is on disk, in its encrypted form, without a refresh or
				// save. Changes exist only on disk once a save has run.
				EntitlementDataStoreFileInfo.CopyTo(targetPath, true);
            }
            finally {
                wrapper.ReleaseMutex();
                wrapper.Close();
            }
		}
    }
}
