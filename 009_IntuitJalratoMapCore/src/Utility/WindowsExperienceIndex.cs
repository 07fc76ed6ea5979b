/*
 * Reads the WinSAT assessment scores through WMI once, when the object is built, and exposes them
 * as read-only properties. The constructor stores the result of RetrieveInfo in InfoAvailable.
 * When InfoAvailable is false, the score properties may be null or hold partial values.
 */
using System;
using System.Management;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Utility
{
    public class WindowsExperienceIndex
    {
        /// <summary>
        /// Values are cast from the numeric WinSATAssessmentState by declaration order, so 0 is
        /// Unknown, 1 is Valid and so on up to 4, which is Invalid.
        /// </summary>
        public enum AssessmentState
        {
            Unknown,
            Valid,
            IncoherentWithHardware,
            NoAssessmentAvailable,
            Invalid
        }

        public WindowsExperienceIndex()
        {
            InfoAvailable = RetrieveInfo();
        }

        private bool RetrieveInfo()
        {
            try
            {
                // See http://technet.microsoft.com/en-us/library/cc766173.aspx
                if (Environment.OSVersion.Version.Major < 6)
                {
                    //not supported in XP
                    return false;
                }

                // Only Windows version 6 and later get this far; a missing Win32_WinSAT class also
                // returns false without logging.
                if (!WmiUtilities.DoesWmiClassExist("Win32_WinSAT"))
                    return false;

                WqlObjectQuery query = new WqlObjectQuery("Select * From Win32_WinSAT");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection objects = searcher.Get();
                if (objects == null)
                {
                    return false;
                }

                float baseScore = 0;
                // Each instance must be Valid, or the method returns false at once, possibly after
                // an earlier instance set its scores. An empty collection skips the loop and
                // returns true with BaseScore 0.
                foreach (ManagementObject o in objects)
                {
                    object state = o["WinSATAssessmentState"];
                    // The unboxing cast needs a boxed uint; a null or differently typed state
                    // throws into the catch.
                    AssessmentStatus = (AssessmentState)Enum.ToObject(typeof(AssessmentState), (uint)state);
                    if (AssessmentStatus == AssessmentState.Valid)
                    {
                        // The base score is the lowest of the five subscores. For example, CPU
                        // 7.2, memory 7.5, graphics 5.9, D3D 6.1 and disk 6.8 give 5.9. Each float
                        // cast needs a boxed single.
                        CpuScore = (float)o["CPUScore"];
                        baseScore = (float)CpuScore;
                        MemoryScore = (float)o["MemoryScore"];
                        baseScore = Math.Min((float)MemoryScore, baseScore);
                        GraphicsScore = (float)o["GraphicsScore"];
                        baseScore = Math.Min((float)GraphicsScore, baseScore);
                        D3DScore = (float)o["D3DScore"];
                        baseScore = Math.Min((float)D3DScore, baseScore);
                        DiskScore = (float)o["DiskScore"];
                        baseScore = Math.Min((float)DiskScore, baseScore);
                    }
                    else
                    {
                        return false;
                    }
                }

                BaseScore = baseScore;
                return true;
            }
            catch (Exception e)
            {
                CoreTraceSource.Instance.Error("Failed to retrieve WindowsExperienceIndex", e);
                return false;
            }
        }

        /// <summary>
        /// True only when no exception occurred and every instance found was Valid.
        /// </summary>
        public bool InfoAvailable { get; private set; }

        public AssessmentState AssessmentStatus { get; private set; }

        public float? CpuScore { get; private set; }

        public float? MemoryScore { get; private set; }

        public float? GraphicsScore { get; private set; }

        public float? D3DScore { get; private set; }

        public float? DiskScore { get; private set; }

        public float? BaseScore { get; private set; }
    }
}
