using System;
using System.Xml.Serialization;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// A delivered package as the update dialogs show it; the product may replace its title and
    /// summary for the time a dialog shows it.
    /// </summary>
    public class DeliveryPackage
    {
        public string UniqueId { get; set; }
        public string VersionIndependentId { get; set; }
        public string ComponentId { get; set; }
        public string DisplayTitle { get; set; }
        public LocalizedText[] LocalizedDisplayTitle { get; set; }
        public string Summary { get; set; }

        [XmlIgnore]
        public string OverriddenDisplayTitle { get; set; }

        [XmlIgnore]
        public string OverriddenSummary { get; set; }

        /// <summary>
        /// The replaced title when the product gave one, else the package's.
        /// </summary>
        [XmlIgnore]
        public string ShownDisplayTitle
        {
            get { return string.IsNullOrEmpty(OverriddenDisplayTitle) ? DisplayTitle : OverriddenDisplayTitle; }
        }

        [XmlIgnore]
        public string ShownSummary
        {
            get { return string.IsNullOrEmpty(OverriddenSummary) ? Summary : OverriddenSummary; }
        }
    }

    /// <summary>
    /// An update package with its size, how far its content is downloaded, and how long download
    /// and install are expected to take.
    /// </summary>
    public class UpdatePackage : DeliveryPackage
    {
        public bool IsCritical { get; set; }
        public long ContentSizeInBytes { get; set; }
        public int PercentDownloadedContent { get; set; }

        [XmlIgnore]
        public TimeSpan EstimatedDownloadTime { get; set; }

        [XmlIgnore]
        public TimeSpan EstimatedInstallTime { get; set; }
    }

    /// <summary>
    /// One thing the update client did: checked for updates, downloaded or installed a package;
    /// when it failed, the result code and message say why.
    /// </summary>
    [XmlInclude(typeof(InstallUpdateActivity))]
    [XmlInclude(typeof(DownloadUpdateActivity))]
    [XmlInclude(typeof(CheckForUpdatesActivity))]
    public abstract class UpdateActivity
    {
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool IsSuccessful { get; set; }
        public int? ResultCode { get; set; }
        public string ErrorMessage { get; set; }
        public UpdatePackage UpdatePackage { get; set; }

        /// <summary>
        /// Set once the user has seen the activity among the recent updates.
        /// </summary>
        public bool Acknowledged { get; set; }
    }

    public class InstallUpdateActivity : UpdateActivity
    {
    }

    public class DownloadUpdateActivity : UpdateActivity
    {
    }

    public class CheckForUpdatesActivity : UpdateActivity
    {
    }
}
