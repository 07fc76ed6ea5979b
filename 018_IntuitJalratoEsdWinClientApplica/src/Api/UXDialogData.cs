using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Intuit.Jalrato.Esd.WinClient.Api.UXSettingsDescriptor
{
    public enum UXTheme
    {
        Standard,
        Native,
        Modern,
        ThemeTwo
    }

    /// <summary>
    /// The look the product asks of the update dialogs.
    /// </summary>
    public class UXSettingValues
    {
        public UXTheme? Theme { get; set; }
    }

    public class UXSettings
    {
        public UXSettings()
        {
            ApplicableUXSettings = new UXSettingValues();
        }

        public UXSettingValues ApplicableUXSettings { get; set; }
    }
}

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.UX
{
    using Intuit.Jalrato.Esd.WinClient.Api.UXSettingsDescriptor;

    /// <summary>
    /// What the product tells the update dialogs about itself: names, locale, art, look, and where
    /// problem reports and help go.
    /// </summary>
    public class UXDialogData
    {
        public UXDialogData()
        {
            UXSettings = new UXSettings();
        }

        public string ApplicationId { get; set; }
        public string DisplayName { get; set; }
        public string ShortDisplayName { get; set; }
        public string ProductVersion { get; set; }
        public string ProductLocale { get; set; }
        public Image BannerImage { get; set; }
        public Icon Icon { get; set; }
        public UXSettings UXSettings { get; set; }
        public string ProblemReportDestination { get; set; }
        public Uri HelpUri { get; set; }
    }

    /// <summary>
    /// Dialog data of the update dialogs: a header for a recent-updates dialog with only
    /// successes, and titles and summaries that replace those of the packages of some components.
    /// </summary>
    public class UXUpdateDialogData : UXDialogData
    {
        public UXUpdateDialogData()
        {
            PackageDisplayProperties = new PackageDisplayPropertyCollection();
        }

        public string CustomSuccessHeaderTextForRecentUpdatesDialog { get; set; }

        public PackageDisplayPropertyCollection PackageDisplayProperties { get; private set; }
    }

    public class PackageDisplayProperty
    {
        public PackageDisplayProperty(string componentId, string title, string summary)
        {
            ComponentId = componentId;
            Title = title;
            Summary = summary;
        }

        public string ComponentId { get; private set; }
        public string Title { get; private set; }
        public string Summary { get; private set; }
    }

    public class PackageDisplayPropertyCollection : KeyedCollection<string, PackageDisplayProperty>
    {
        protected override string GetKeyForItem(PackageDisplayProperty item)
        {
            return item.ComponentId;
        }
    }
}
