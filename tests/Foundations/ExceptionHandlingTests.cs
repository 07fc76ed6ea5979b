/*
 * Tests exception policies built from XML configuration: suppressing by a type filter, wrapping in
 * a configured type, falling back to the default policy for an unknown name, a default message,
 * and keeping an overridden id through serialization. The manager is reached through the
 * process-wide SpcfExceptionManager.Instance and its static configuration. The tests replace
 * these, and only the default-policy test restores what it changed.
 */
using System;
using System.IO;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling;
using Xunit;

namespace Tests.Foundations
{
    public class ExceptionHandlingTests
    {
        /// <summary>
        /// Prefix that turns the short names below into full type names for the type attributes.
        /// </summary>
        private const string Ns = "Intuit.Jalrato.Foundations.Primary.ExceptionHandling.";

        // An IOException is mapped to a policy whose handler suppresses it (false: swallow);
        // any other exception has no policy and falls back to log and rethrow (true).
        [Fact]
        public void AConfiguredPolicySuppressesTheExceptionsItIsMappedTo()
        {
            // The filter accepts IOException; FileNotFoundException derives from it in .NET, so
            // the FileNotFoundException below matches and is swallowed. The
            // InvalidOperationException does not match and gets the log-and-rethrow default.
            SpcfExceptionManager.ConfigurationXml =
                "<ExceptionManager>" +
                "<Policy type=\"" + Ns + "Policies.SpcfPolicy\" PolicyName=\"Swallow\">" +
                "<Handler type=\"" + Ns + "Handlers.SpcfSuppressHandler\" />" +
                "</Policy>" +
                "<PolicyMapping PolicyName=\"Swallow\">" +
                "<Filter type=\"" + Ns + "Filters.SpcfTypeExceptionFilter\" OnMatch=\"Accept\" OnNoMatch=\"Reject\"><TargetedType value=\"System.IO.IOException\" /></Filter>" +
                "</PolicyMapping>" +
                "</ExceptionManager>";
            // The instance is created after ConfigurationXml is set, so the new manager is built
            // from that XML.
            SpcfExceptionManager.Instance = SpcfExceptionManager.CreateInstance();

            Assert.False(SpcfExceptionManager.HandleException(new FileNotFoundException("gone")));
            Assert.True(SpcfExceptionManager.HandleException(new InvalidOperationException("other")));
        }

        // A wrap handler replaces the exception with a new one of the configured type that holds
        // the original, and the manager throws it.
        [Fact]
        public void AWrapPolicyThrowsTheConfiguredTypeAroundTheOriginal()
        {
            // This manager is configured straight from XML by LoadXml, leaving the static
            // configuration alone. With no PolicyMapping, the policy is chosen by the name passed
            // to HandleException.
            SpcfExceptionManager mgr = SpcfExceptionManager.CreateUnconfiguredInstance();
            Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config.SpcfDomConfigurator.LoadXml(mgr,
                "<ExceptionManager>" +
                "<Policy type=\"" + Ns + "Policies.SpcfPolicy\" PolicyName=\"Wrap\">" +
                "<Handler type=\"" + Ns + "Handlers.SpcfWrapHandler\" WrapType=\"System.ApplicationException\" WrapMessage=\"wrapped\" />" +
                "</Policy>" +
                "</ExceptionManager>");
            SpcfExceptionManager.Instance = mgr;

            var original = new FormatException("bad");
            // HandleException itself throws the wrapper here instead of returning a rethrow flag.
            var thrown = Assert.Throws<ApplicationException>(() => SpcfExceptionManager.HandleException(original, "Wrap"));
            Assert.Equal("wrapped", thrown.Message);
            Assert.Same(original, thrown.InnerException);
        }

        // A policy name that is not configured falls back to the default policy, which the
        // manager holds.
        [Fact]
        public void AnUnknownPolicyNameFallsBackToTheDefaultPolicy()
        {
            // Saved so the finally block can put back the static configuration this test may
            // change.
            var configuration = SpcfExceptionManager.Configuration;
            try
            {
                var manager = Intuit.Jalrato.Esd.Core.Portable.Exceptions.ExceptionManager.GetInstance("Not.Configured");
                // The inner manager sits in a private field, read through reflection; the field
                // name "mManager" must match the field in that class.
                var spcf = (SpcfExceptionManager)manager.GetType().GetField("mManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(manager);

                Assert.Equal(Intuit.Jalrato.Esd.Core.Portable.Exceptions.SpcfExceptionHandlingInitializer.DefaultPolicyName, manager.PolicyNameBeingUsed);
                Assert.True(Intuit.Jalrato.Esd.Core.Portable.Exceptions.SpcfExceptionHandlingUtility.PolicyExists(manager.PolicyNameBeingUsed, spcf));
            }
            finally
            {
                SpcfExceptionManager.Configuration = configuration;
            }
        }

        [Fact]
        public void APortableExceptionCarriesItsDefaultMessage()
        {
            Assert.Equal("An argument is not valid.", new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException().Message);
        }

        // A serialized copy keeps an overridden application id, as it keeps the other ids.
        [Fact]
        public void ASerializedExceptionKeepsItsApplicationIdOverride()
        {
            var original = new Intuit.Jalrato.Foundations.Portability.SpcfApplicationException("failed");
            // Overriding the id to 7 lets the assert below tell the override apart from the id the
            // exception starts with.
            original.OverrideApplicationId(7);
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, original);
            // The stream is rewound after writing, so Deserialize reads from the start.
            stream.Position = 0;

            var copy = (Intuit.Jalrato.Foundations.Portability.SpcfApplicationException)formatter.Deserialize(stream);
            Assert.Equal(7, copy.ApplicationId);
            Assert.Equal(original.ExceptionCode, copy.ExceptionCode);
        }
    }
}
