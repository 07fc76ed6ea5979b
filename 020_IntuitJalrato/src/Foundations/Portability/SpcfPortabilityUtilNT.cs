using System;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// The .NET side of the portability layer: installs the platform factory and reads stack
    /// traces in the platform's own form.
    /// </summary>
    internal static class SpcfPortabilityUtilNT
    {
        /// <summary>Installs SpcfFactoryImpl as SpcfFactory.Instance (once).</summary>
        public static void InitializeFactory()
        {
            Intuit.Jalrato.Foundations.PortabilitySpecific.SpcfFactoryImpl.Initialize();
        }

        /// <summary>The stack trace of the exception, or an empty string when it has none.</summary>
        public static String GetStackTraceInfo(Exception t)
        {
            SpcfParamValidator.CheckIsNotNull(t, "t");
            return t.StackTrace ?? "";
        }
    }
}
