using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config {
    /// <summary> 
    /// The user of the SpcfDomConfigurator is responsible for passing in a valid
    /// configuration xml string.
    /// 
    /// </summary>
    internal abstract class SpcfDomConfigurator {
        /// <summary>
        /// Subclasses are created through CreateInstance, so the constructor is not public.
        /// </summary>
        protected SpcfDomConfigurator() {
        }

        /// <summary>
        /// Each call returns a new configurator, so no parsing state carries over between loads.
        /// </summary>
        protected static SpcfDomConfigurator CreateInstance() {
            return new Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Config.SpcfDomConfiguratorImpl();
        }

        /// <summary> 
        /// Configures the toConfigure object with the values specified within the
        /// specified Xml string.
        /// 
        /// </summary>
        /// <param name="toConfigure">The configuration instance that will be configured.
        /// 
        /// </param>
        /// <param name="xml">The configuration xml that will be used for configuration
        /// 
        /// </param>
        public static void LoadXml(System.Object toConfigure, System.String xml) {
            // Both arguments are checked before an instance is made, so bad input fails with a
            // parameter error and never reaches DoLoadXml.
            SpcfParamValidator.CheckIsNotNull(toConfigure, "toConfigure");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(xml, "fileName");
            // A null element name is passed on, which leaves the choice of element to DoLoadXml.
            CreateInstance().DoLoadXml(toConfigure, xml, null);
        }

        /// <summary> 
        /// Configures the toConfigure object with the values specified within the
        /// specified Xml string, using the named element.
        /// 
        /// </summary>
        /// <param name="toConfigure">The configuration instance that will be configured.
        /// 
        /// </param>
        /// <param name="xml">The configuration xml that will be used for configuration
        /// 
        /// </param>
        /// <param name="elementName">The name of the element to process.
        /// 
        /// </param>
        public static void LoadXml(System.Object toConfigure, System.String xml, System.String elementName) {
            SpcfParamValidator.CheckIsNotNull(toConfigure, "toConfigure");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(xml, "fileName");
            CreateInstance().DoLoadXml(toConfigure, xml, elementName);
        }

        /// <summary>
        /// Implementations fill toConfigure from the xml; elementName may be null.
        /// </summary>
        public abstract void DoLoadXml(System.Object toConfigure, System.String xml, System.String elementName);

        /// <summary>
        /// Returns true when the caller should rethrow. With AbortConfigurationOnError set, the
        /// error is neither logged nor profiled, and configuration stops.
        /// </summary>
        protected virtual bool InternalHandleException(System.Exception ex) {
            if (SpcfInternalExceptionManager.AbortConfigurationOnError) {
                return true;
            }
            // Otherwise the error is logged, and the result follows the ThrowInternalExceptions
            // setting.
            return SpcfInternalExceptionManager.HandleInternalException("A problem occurred while configuring the exception handling system.", ex);
        }
    }
}
