using System;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// A 128-bit unique id (a GUID on .NET). Without randomization it starts as the empty id.
    /// </summary>
    [Serializable]
    internal abstract class SpcfUniqueId
    {
        /// <summary>The standard text of the all-zero id.</summary>
        protected const String EmptyGuid = "00000000-0000-0000-0000-000000000000";

        public static SpcfUniqueId CreateInstance()
        {
            return SpcfFactory.Instance.CreateUniqueId();
        }

        public static SpcfUniqueId CreateInstance(bool initializeToRandomValue)
        {
            return SpcfFactory.Instance.CreateUniqueId(initializeToRandomValue);
        }

        public static SpcfUniqueId CreateInstance(String s)
        {
            return SpcfFactory.Instance.CreateUniqueId(s);
        }

        /// <summary>The id in the standard 8-4-4-4-12 text form.</summary>
        public abstract String StandardFormatString { get; }

        protected abstract String DoGenerateRandomUniqueIdString();
    }
}
