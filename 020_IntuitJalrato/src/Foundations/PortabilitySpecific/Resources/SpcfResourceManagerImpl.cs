/*
 * Adapts System.Resources.ResourceManager to SpcfResourceManager with a culture fixed at
 * construction. That culture is the current culture, one built from an SpcfLocaleInfo, or one
 * passed in together with an existing manager. GetObject, GetTypedObject and GetString look the
 * key up in that culture, turn a null result into SpcfMissingResourceException and translate
 * framework exceptions into their Spcf counterparts. Keys lists the keys of the resource set
 * chosen for the same culture.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Globalization;
using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Resources;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Collections;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Resources
{
	class SpcfResourceManagerImpl : SpcfResourceManager
	{
		private ResourceManager mResourceManager = null;
		private CultureInfo mCultureInfo = null;

		public SpcfResourceManagerImpl(string baseName, string assemblyName)
		{
			SpcfParamValidator.CheckIsNotNullOrEmptyString(baseName, "baseName");
			SpcfParamValidator.CheckIsNotNullOrEmptyString(assemblyName, "assemblyName");

			try
			{
				// Resources are read from the assembly that SpcfClassImpl.GetAssembly returns for
				// assemblyName. A FileNotFoundException raised here is reported as
				// SpcfMissingResourceException.
				mResourceManager = new ResourceManager(baseName, SpcfClassImpl.GetAssembly(assemblyName));
				if (CultureInfo.CurrentCulture != null)
				{
					mCultureInfo = CultureInfo.CurrentCulture;
				}
				else
				{
					mCultureInfo = CultureInfo.InvariantCulture;
				}
			}
			catch (ArgumentNullException ex)
			{
				throw new SpcfArgumentNullException(ex);
			}
			catch (System.IO.FileNotFoundException ex)
			{
				throw new SpcfMissingResourceException(ex);
			}
		} // ctor

		public SpcfResourceManagerImpl(string baseName, SpcfLocaleInfo locale, string assemblyName)
		{
			SpcfParamValidator.CheckIsNotNullOrEmptyString(baseName, "baseName");
			SpcfParamValidator.CheckIsNotNullOrEmptyString(assemblyName, "assemblyName");
			SpcfParamValidator.CheckIsNotNull(locale, "locale");

			try
			{
				mResourceManager = new ResourceManager(baseName, SpcfClassImpl.GetAssembly(assemblyName));
				// A country yields a specific culture name; for example, language "fr" and country
				// "CA" give "fr-CA". A language alone gives a neutral culture, and neither gives
				// the invariant culture. Passing false ignores user overrides of the culture's
				// settings.
				if (locale.Country != null)
				{
					string localeString = locale.Language + "-" + locale.Country;
					mCultureInfo = new CultureInfo(localeString, false);
				}
				else if (locale.Language != null)
				{
					string localeString = locale.Language;
					mCultureInfo = new CultureInfo(localeString, false);
				}
				else
				{
					mCultureInfo = CultureInfo.InvariantCulture;
				}
			}
			catch (ArgumentNullException ex)
			{
				throw new SpcfArgumentNullException(ex);
			}
			catch (ArgumentException ex)
			{
				// An unrecognised culture name lands here. The ArgumentNullException catch must
				// stay above this one, since ArgumentNullException derives from ArgumentException.
				throw new SpcfIllegalArgumentException(ex);
			}
			catch (System.IO.FileNotFoundException ex)
			{
				throw new SpcfMissingResourceException(ex);
			}
		} // ctor
		
		public SpcfResourceManagerImpl(System.Resources.ResourceManager nativeResourceManager, CultureInfo nativeLocale)
		{
			SpcfParamValidator.CheckIsNotNull(nativeResourceManager, "nativeResourceManager");
			SpcfParamValidator.CheckIsNotNull(nativeLocale, "nativeLocale");

			mResourceManager = nativeResourceManager;
			mCultureInfo = nativeLocale;
		}
		
		public System.Resources.ResourceManager ToSpecific()
		{
			if (mResourceManager == null)
			{
				throw new SpcfNullPointerException("Private ResourceManager object not instantiated.");
			}
			return mResourceManager;
		}
		
		public override object GetObject(string key)
		{
			SpcfParamValidator.CheckIsNotNullOrEmptyString(key, "key");

			object obj = null;
			try
			{
				if (mCultureInfo == null)
				{
					obj = mResourceManager.GetObject(key);
				}
				else
				{
					// The manager falls back along the culture's parents to the neutral resources.
					// A key absent from all of them returns null, while an assembly with no usable
					// resources throws MissingManifestResourceException, so both paths end in
					// SpcfMissingResourceException.
					obj = mResourceManager.GetObject(key, mCultureInfo);
				}
				if (obj == null)
				{
					string msg = "Can't find resource for for key: " + key + " in " + mResourceManager.BaseName;
					throw new SpcfMissingResourceException(msg);
				}
				return obj;
			}
			catch (ArgumentNullException ex)
			{
				throw new SpcfArgumentNullException(ex);
			}
			catch (InvalidOperationException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
			catch (MissingManifestResourceException ex)
			{
				throw new SpcfMissingResourceException(ex);
			}
		} // getObject

		public override T GetTypedObject<T>(string key)
		{
			SpcfParamValidator.CheckIsNotNullOrEmptyString(key, "key");

			object obj = null;
			try
			{
				if (mCultureInfo == null)
				{
					obj = mResourceManager.GetObject(key);
				}
				else
				{
					obj = mResourceManager.GetObject(key, mCultureInfo);
				}
				if (obj == null)
				{
					string msg = "Can't find resource for for key: " + key + " in " + mResourceManager.BaseName;
					throw new SpcfMissingResourceException(msg);
				}
				// A resource of another type, such as a string read as int, raises
				// InvalidCastException, which is reported as SpcfClassCastException. Null never
				// reaches the cast because it was rejected above.
				return (T)obj;
			}
			catch (ArgumentNullException ex)
			{
				throw new SpcfArgumentNullException(ex);
			}
			catch (InvalidOperationException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
			catch (InvalidCastException ex)
			{
				throw new SpcfClassCastException(ex);
			}
			catch (MissingManifestResourceException ex)
			{
				throw new SpcfMissingResourceException(ex);
			}
		} // getObject overload

		public override string GetString(string key)
		{
			SpcfParamValidator.CheckIsNotNullOrEmptyString(key, "key");

			string obj = null;
			try
			{
				if (mCultureInfo == null)
				{
					obj = mResourceManager.GetString(key);
				}
				else
				{
					// GetString throws InvalidOperationException when the resource exists but is
					// not a string, and that becomes SpcfInvalidOperationException.
					obj = mResourceManager.GetString(key, mCultureInfo);
				}
				if (obj == null)
				{
					string msg = "Can't find resource for for key: " + key + " in " + mResourceManager.BaseName;
					throw new SpcfMissingResourceException(msg);
				}
				return obj;
			}
			catch (ArgumentNullException ex)
			{
				throw new SpcfArgumentNullException(ex);
			}
			catch (InvalidOperationException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
			catch (MissingManifestResourceException ex)
			{
				throw new SpcfMissingResourceException(ex);
			}
		} // getString
		
		public override SpcfIterator<string> Keys
		{
			get
			{
				// createIfNotExists and tryParents are both true, so the set loaded is the
				// culture's own or that of its nearest parent. Only that one set's keys are
				// listed, not keys a lookup would find further up the chain. The keys are copied
				// into a list first, so the returned iterator is a snapshot.
				System.Collections.IDictionaryEnumerator iter = mResourceManager.GetResourceSet(mCultureInfo, true, true).GetEnumerator();
				List<string> l = new List<string>();
				while (iter.MoveNext())
				{
					l.Add(iter.Key.ToString());
				}
				return new SpcfIteratorImpl<string>(l.GetEnumerator());
			}
		}
	}
}
