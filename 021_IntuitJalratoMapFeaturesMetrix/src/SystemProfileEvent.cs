/*
 * Builds a system-profile event that records hardware and operating-system details. Both public
 * factories create a MetrixEvent, one bound to an application configuration id and one without,
 * and pass it to a shared helper. The helper names the event and copies each available
 * ComputerInfo reading into AdditionalProperties as a string. A failure while gathering readings
 * is traced rather than thrown, so callers always get an event back, possibly with only some
 * properties filled.
 */
using System;
using System.Globalization;
using Intuit.Jalrato.Map.Core.Utility;
using Intuit.Jalrato.Map.Features.Metrix.Persistence;
using Intuit.Jalrato.Map.Features.Metrix.Tracing;
using Microsoft.Win32;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// A Class containing factory methods to produce a SystemProfile
    /// MetrixEvent.
    /// </summary>
    public static class SystemProfileEvent
    {
        /// <summary>
        /// Creates a SystemProfile<see cref="MetrixEvent"/>.
        /// </summary>
        /// <param name="applicationConfigurationId">An integer uniquely identifying an intuit application.</param>
        /// <returns>
        /// A <see cref="MetrixEvent"/> filled with system information suitable for tracing system profile metrics.
        /// </returns>
        public static MetrixEvent CreateSystemProfileEvent(int applicationConfigurationId)
        {
            // The id is handed to the MetrixEvent constructor; the profile properties added below
            // are the same as for the parameterless overload.
            var systemProfileEvent = new MetrixEvent(applicationConfigurationId);

            return CreateEventWithSystemProfileInformation(systemProfileEvent);
        }

        /// <summary>
        /// Creates a SystemProfile<see cref="MetrixEvent"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="MetrixEvent"/> filled with system information suitable for tracing system profile metrics.
        /// </returns>
        public static MetrixEvent CreateSystemProfileEvent()
        {
            // Same as the overload above, but the event is created with no application
            // configuration id.
            var systemProfileEvent = new MetrixEvent();

            return CreateEventWithSystemProfileInformation(systemProfileEvent);
        }

        /// <summary>
        /// Mutates the event passed in and returns that same instance, so both factories share one
        /// fill path.
        /// </summary>
        private static MetrixEvent CreateEventWithSystemProfileInformation(MetrixEvent metrixEvent)
        {
            metrixEvent.EventName = "Metrix.SystemProfileSnapshot";

            // One try block covers every reading. If a ComputerInfo property throws partway
            // through, the keys already set stay on the event, the keys after it are skipped, and
            // the error is only traced.
            try
            {
                ComputerInfo computerInfo = new ComputerInfo();

                metrixEvent.AdditionalProperties["OSEdition"] = computerInfo.OSEdition;

                // Versions are added only when ComputerInfo returns an object. Otherwise the key
                // is left out entirely rather than stored as an empty value.
                if (computerInfo.OSServicePackVersion != null)
                {
                    metrixEvent.AdditionalProperties["OSServicePackVersion"] = computerInfo.OSServicePackVersion.ToString();
                }

                metrixEvent.AdditionalProperties["OSArchitecture"] = computerInfo.OSArchitecture;

                metrixEvent.AdditionalProperties["ProcessorType"] = computerInfo.ProcessorType;

                if (computerInfo.ProcessorSpeedInGHz.HasValue)
                {
                    // Optional numbers are written only when they have a value, using the
                    // invariant culture. For example, 2.5 GHz becomes "2.5" even on a machine
                    // whose locale uses a decimal comma, so the stored text does not depend on the
                    // user's region.
                    metrixEvent.AdditionalProperties["ProcessorSpeedInGHz"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.ProcessorSpeedInGHz.Value);
                }

                // ProcessorCount is not nullable, so it is always recorded, again in invariant
                // form.
                metrixEvent.AdditionalProperties["ProcessorCount"] = computerInfo.ProcessorCount.ToString(CultureInfo.InvariantCulture);

                if (computerInfo.PhysicalRamInMB.HasValue)
                {
                    metrixEvent.AdditionalProperties["PhysicalRamInMB"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.PhysicalRamInMB.Value);
                }

                if (computerInfo.FreeDiskSpaceInGB.HasValue)
                {
                    metrixEvent.AdditionalProperties["FreeDiskSpaceInGB"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.FreeDiskSpaceInGB.Value);
                }

                // String readings such as Locale and ScreenResolution are assigned without a null
                // check, unlike the version and score readings.
                metrixEvent.AdditionalProperties["Locale"] = computerInfo.Locale;

                metrixEvent.AdditionalProperties["ScreenResolution"] = computerInfo.ScreenResolution;

                if (computerInfo.ScreenDotsPerInch.HasValue)
                {
                    metrixEvent.AdditionalProperties["ScreenDotsPerInch"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.ScreenDotsPerInch.Value);
                }

                metrixEvent.AdditionalProperties["ComputerVendor"] = computerInfo.ComputerVendor;

                metrixEvent.AdditionalProperties["ComputerModelName"] = computerInfo.ComputerModelName;

                if (computerInfo.WindowsInstallerVersion != null)
                {
                    metrixEvent.AdditionalProperties["WindowsInstallerVersion"] = computerInfo.WindowsInstallerVersion.ToString();
                }

                if (computerInfo.DotNet4Version != null)
                {
                    metrixEvent.AdditionalProperties["DotNet4Version"] = computerInfo.DotNet4Version;
                }

                // The index is read once into a local, so all six scores below come from a single
                // snapshot object.
                WindowsExperienceIndex windowsExperienceIndex = computerInfo.WindowsExperienceIndex;

                // Scores are written only when the index reports that its data is available;
                // otherwise no WindowsExperience keys are added.
                if (windowsExperienceIndex.InfoAvailable)
                {
                    metrixEvent.AdditionalProperties["WindowsExperienceCpuScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.CpuScore.Value);
                    metrixEvent.AdditionalProperties["WindowsExperienceMemoryScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.MemoryScore.Value);
                    metrixEvent.AdditionalProperties["WindowsExperienceDiskScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.DiskScore.Value);
                    metrixEvent.AdditionalProperties["WindowsExperienceGraphicsScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.GraphicsScore.Value);
                    metrixEvent.AdditionalProperties["WindowsExperienceDirect3DScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.D3DScore.Value);
                    metrixEvent.AdditionalProperties["WindowsExperienceBaseScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.BaseScore.Value);
                }

                if (computerInfo.MediaCenterIdentity != null)
                {
                    metrixEvent.AdditionalProperties["MediaCenterIdentity"] = computerInfo.MediaCenterIdentity;
                }
            }
            catch (Exception ex)
            {
                // Logging here instead of rethrowing keeps profile collection from interrupting
                // the caller.
                MetrixTraceSource.Instance.Error(ex);
            }

            // Reached on success and after a caught failure alike, so the event always carries its
            // EventName.
            return metrixEvent;
        }
    }
}
