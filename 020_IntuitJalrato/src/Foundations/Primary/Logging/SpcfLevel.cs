using System;

namespace Intuit.Jalrato.Foundations.Primary.Logging
{
    /// <summary>
    /// A logging level. A higher LevelInt means a more severe event, so a threshold at a level
    /// lets that level and the ones above it through.
    /// </summary>
    internal sealed class SpcfLevel
    {
        private SpcfLevel(int levelInt, String name)
        {
            LevelInt = levelInt;
            Name = name;
        }

        public static readonly SpcfLevel All = new SpcfLevel(int.MinValue, "ALL");
        public static readonly SpcfLevel Trace = new SpcfLevel(20000, "TRACE");
        public static readonly SpcfLevel Debug = new SpcfLevel(30000, "DEBUG");
        public static readonly SpcfLevel Info = new SpcfLevel(40000, "INFO");
        public static readonly SpcfLevel Warn = new SpcfLevel(60000, "WARN");
        public static readonly SpcfLevel Error = new SpcfLevel(70000, "ERROR");
        public static readonly SpcfLevel Fatal = new SpcfLevel(110000, "FATAL");
        public static readonly SpcfLevel Off = new SpcfLevel(int.MaxValue, "OFF");

        /// <summary>All levels, from the lowest to the highest.</summary>
        internal static readonly SpcfLevel[] Values = { All, Trace, Debug, Info, Warn, Error, Fatal, Off };

        public int LevelInt { get; private set; }

        public String Name { get; private set; }

        public override String ToString()
        {
            return Name;
        }
    }
}
