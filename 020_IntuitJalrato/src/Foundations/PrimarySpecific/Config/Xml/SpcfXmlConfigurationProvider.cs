using System;
using System.Xml;
using System.Xml.Schema;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.Xml 
{
	/// <summary>
	///		A configuration provider for retrieving configurations from a simple Xml file format:
	///	<code>
	///		&lt;configuration&gt;
	///			&lt;entry key="application.name"&gt;value&lt;/entry&gt;
	///			&lt;entry key="url"&gt;http://www.sample.example&lt;/entry&gt;
	///			&lt;entry key="example.embedded.address"&gt;&lt;address&gt;100 Sample Street&lt;/address&gt;&lt;/entry&gt;
	///		&lt;/configuration&gt;
	///	</code>
	///	<p>Root node (e.g. <c>configuration</c>) must be no parent node is specified in meta config system, 
    ///	or name of the parent node specifeid as the 'node' attribute in meta configuration, if present, in this example: <c>node="System.Config"</c>.</p>
	/// </summary>
	/// 
	/// <since>2.0.0.0</since>
	/// 
	internal class SpcfXmlConfigurationProvider : SpcfAbstractXmlConfigurationProvider
	{
		private SpcfNameValueXmlConfigImpl mProxy;

		/// <summary>
		///		Initializes a new instance of <see cref="SpcfXmlConfigurationProvider"/>.
		/// </summary>
		public SpcfXmlConfigurationProvider() 
		{
		}

		public override void Init(SpcfMap<string, object> properties) 
		{
			try {
				base.Init(properties);

				// File and embedded sources use separate cache keys in SpcfNameValueXmlConfigImpl.
				if (!Embedded) {
					mProxy = SpcfNameValueXmlConfigImpl.GetInstance(FullConfigurationFilePath);
				}
				else {
					mProxy = SpcfNameValueXmlConfigImpl.GetInstance(FullConfigurationFilePath, EmbeddedAssembly);
				}
				// This is set last, so a failed Init leaves the provider unusable through
				// CheckState.
				mInitialized = true;

			} 
			catch (SpcfArgumentNullException pidEx) {
				// Validation and config module exceptions are rethrown as they are. Anything else
				// is wrapped with the file and node details.
				throw pidEx;
			}
			catch (SpcfConfigModuleException scmEx) {
				throw scmEx;
			}
			catch (Exception ex) {
				string errorMessage = ConstructErrorMessage("Unable to initialize SpcfXmlConfigurationProvider", ex);
				throw new SpcfProviderInitException(errorMessage, ex);
			}
        }


        public override ISpcfConfiguration Load(ISpcfImmutableConfiguration configConstants) 
		{
			CheckState();

			ISpcfConfiguration config = null;
			try {
				if (Embedded) {
					// An embedded source ignores Optional, and a missing resource always throws.
					config = mProxy.LoadFromAssembly(NodeName, Optional, configConstants, EmbeddedAssembly);
				} else {
					config = mProxy.Load(NodeName, Optional, configConstants);
				}
			} 
			catch (SpcfConfigModuleException scmEx) {
				throw scmEx;
			}
			catch (Exception ex) {
				string errorMessage = ConstructErrorMessage("Unable to load configuration from XML file", ex);
				throw new SpcfProviderLoadException(errorMessage, ex);
			}

			return config;
		}

		public override void Store(ISpcfConfiguration config) 
		{
			// Null is checked before state, so a null config reports an argument error even on an
			// uninitialized provider.
			SpcfParamValidator.CheckIsNotNull(config, "config");

			CheckState();

			try {
				// An embedded provider has no special handling here. Storing the resource name
				// treats it as a file path.
				mProxy.Store(config, NodeName, Optional);
			} 
			catch (SpcfConfigModuleException scmEx) {
				throw scmEx;
			}
			catch (Exception ex) {
				string errorMessage = ConstructErrorMessage("Unable to store configuration to XML file", ex);
				throw new SpcfProviderUpdateException(errorMessage, ex);
			}
		}
	}
}
