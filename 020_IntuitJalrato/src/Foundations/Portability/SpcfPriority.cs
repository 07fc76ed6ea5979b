using System;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// The priority of an incident or exception, ordered from Info (lowest) to Fatal (highest).
    /// The values are shared instances, so callers compare them with == as well as CompareTo.
    /// </summary>
    [Serializable]
    public sealed class SpcfPriority : IComparable
    {
        private readonly int mValue;
        private readonly string mName;

        private SpcfPriority(int value, string name)
        {
            mValue = value;
            mName = name;
        }

        public static readonly SpcfPriority Info = new SpcfPriority(1, "Info");
        public static readonly SpcfPriority Warn = new SpcfPriority(2, "Warn");
        public static readonly SpcfPriority Error = new SpcfPriority(3, "Error");
        public static readonly SpcfPriority Fatal = new SpcfPriority(4, "Fatal");

        public static readonly SpcfPriority MinValue = Info;
        public static readonly SpcfPriority MaxValue = Fatal;

        private static readonly SpcfPriority[] sValues = { Info, Warn, Error, Fatal };

        /// <summary>Returns the priority named by the text (case is ignored).</summary>
        public static SpcfPriority Parse(string name)
        {
            SpcfParamValidator.CheckIsNotNull(name, "name");
            foreach (SpcfPriority p in sValues)
            {
                if (string.Equals(p.mName, name.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return p;
                }
            }
            throw new SpcfIllegalArgumentException("Unknown priority: " + name);
        }

        public int CompareTo(object o)
        {
            SpcfPriority other = o as SpcfPriority;
            if (other == null)
            {
                throw new SpcfIllegalArgumentException("Not a priority: " + o);
            }
            return mValue.CompareTo(other.mValue);
        }

        public override string ToString()
        {
            return mName;
        }
    }
}
