/*
 * Supports the install side of update delivery: it keeps folders under the user's temp path,
 * converts objects to and from XML, checks XML digital signatures and writes a file log.
 * XmlSignatureVerifier reads the key name from the signed XML, uses it to choose a verifier, and
 * sends any failure to an InstallLogger. InstallLogger sets up file logging the first time a
 * logger is requested while logging is not yet initialized. The directory helpers create any
 * missing folder each time they are called.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Intuit.Jalrato.Esd.Core.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	public enum UpdateType
	{
		ServicePack,
		/// <summary>
		/// ServicePack takes the implicit value 0, so the two members are 0 and 1.
		/// </summary>
		HotFix = 1
	}
	public enum UpdateImportance
	{
		Critical,
		Recommended,
		Optional
	}
}
namespace Intuit.Jalrato.Esd.WinClient.Api.Install.Internal
{
	internal class DeliveryPackageDataReference
	{
		public DeliveryPackageData DeliveryPackageData
		{
			get;
			set;
		}

		public string DeliveryPackageXml
		{
			get;
			set;
		}
	}
}
namespace Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities
{
	internal static class InstallDirectoryUtilities
	{
		/// <summary>
		/// The path ends with a backslash, so callers can append a file name to it directly.
		/// </summary>
		public static string GetRootStorageDirectory()
		{
			string directory = Path.Combine(Path.GetTempPath(), "Intuit\\Update Service\\v5\\Install\\");
			CreateDirectoryIfMissing(directory);
			return directory;
		}

		public static string GetRootDataDirectory()
		{
			// Calling GetRootStorageDirectory first creates the parent before the Data folder is
			// added.
			string directory = Path.Combine(GetRootStorageDirectory(), "Data\\");
			CreateDirectoryIfMissing(directory);
			return directory;
		}

		public static void CreateDirectoryIfMissing(string directoryName)
		{
			// CreateDirectory also creates any missing parent folders, so deep paths work on a
			// clean temp folder.
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
		}
	}
	internal class SimpleXmlSerializer
	{
		public static string ToXml(object obj)
		{
			XmlTextWriter xmlTextWriter = null;
			StreamReader streamReader = null;
			try
			{
				MemoryStream memoryStream = new MemoryStream();
				xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
				xmlTextWriter.Formatting = Formatting.Indented;
				XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace stops the default xsi and xsd
				// declarations from being written on the root element.
				xmlSerializerNamespaces.Add(string.Empty, string.Empty);
				XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
				xmlSerializer.Serialize(xmlTextWriter, obj, xmlSerializerNamespaces);
				// Without rewinding, ReadToEnd would start at the end of the stream and return an
				// empty string. StreamReader detects the UTF-8 byte order mark written by
				// Encoding.UTF8, so the mark is not included in the result.
				memoryStream.Seek(0L, SeekOrigin.Begin);
				streamReader = new StreamReader(memoryStream);
				return streamReader.ReadToEnd();
			}
			finally
			{
				if (xmlTextWriter != null)
				{
					xmlTextWriter.Close();
				}
				if (streamReader != null)
				{
					streamReader.Close();
				}
			}
		}

		public static object FromXml(Type type, string xml)
		{
			XmlTextReader xmlTextReader = null;
			try
			{
				MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(xml));
				xmlTextReader = new XmlTextReader(input);
				// A null resolver stops the reader from loading external DTDs or entities while it
				// parses.
				xmlTextReader.XmlResolver = null;
				return new XmlSerializer(type).Deserialize(xmlTextReader);
			}
			finally
			{
				if (xmlTextReader != null)
				{
					xmlTextReader.Close();
				}
			}
		}
	}
	internal static class XmlSignatureVerifier
	{
		private static readonly InstallLogger sLogger = InstallLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

		public static bool Verify(string signedXml)
		{
			try
			{
				// The last KeyName is used and the opening tag is matched case-insensitively. If
				// the closing tag is missing, IndexOf returns -1, Substring throws, and the catch
				// below returns false.
				int keyNameStart = signedXml.LastIndexOf("<KeyName>", StringComparison.OrdinalIgnoreCase);
				if (keyNameStart == -1)
				{
					throw new ArgumentException("XML document does not contain a <KeyName> element.", "signedXml");
				}
				int keyNameContentStart = keyNameStart + "<KeyName>".Length;
				string keyName = signedXml.Substring(keyNameContentStart, signedXml.IndexOf("</KeyName>", keyNameContentStart, StringComparison.InvariantCulture) - keyNameContentStart);
				// For example, "Alg:2" splits into the algorithm name "Alg" and key pair index 2.
				// A key name with no colon makes keyNameParts[1] throw, which also ends in false.
				string[] keyNameParts = keyName.Split(new char[1] { ':' });
				SignatureAlgorithmEnum algorithm = SignatureAlgorithmEnum.Parse(keyNameParts[0], ignoreCase: true);
				int keypairIndex = int.Parse(keyNameParts[1], CultureInfo.InvariantCulture);
				IAsymmetricSignatureVerifier asymmetricSignatureVerifier = AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier(algorithm, keypairIndex);
				if (!asymmetricSignatureVerifier.VerifyXmlSignature(signedXml))
				{
					throw new ArgumentException("XML document does not contain a valid digital signature.", "signedXml");
				}
				return true;
			}
			catch (Exception ex)
			{
				sLogger.Error(ex);
				sLogger.Info("XML: " + signedXml);
				return false;
			}
		}
	}
}
namespace Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging
{
	internal class InstallLogger : DotNetLogger
	{
		public static InstallLogger GetInstance(Type classType)
		{
			// The initialization check runs on every call, but each call returns a new logger.
			InitializeInstallLogging();
			return new InstallLogger(classType.FullName);
		}

		protected static void InitializeInstallLogging()
		{
			// The log location is set only while Logger reports that it is not initialized, so
			// later calls leave the settings unchanged.
			if (!Logger.Initialized)
			{
				Logger.LogType = LogType.File;
				Logger.DefaultLogFileName = "InstallLog.txt";
				Logger.DefaultLogDirectoryPath = Path.Combine(Path.GetTempPath(), "Intuit\\Update Service\\v5\\Install\\Log");
				Logger.AddEveryoneAllAccessDirectoryPermissions = false;
				InstallLogger installLogger = new InstallLogger("Intuit.Spc.Esd.WinClient.Api.Install");
				installLogger.Debug("Initialized logging: " + DateTime.Now.ToString("F", DateTimeFormatInfo.InvariantInfo));
			}
		}

		internal InstallLogger(string loggerName)
			: base(loggerName)
		{
		}

		/// <summary>
		/// Logs the exception and returns one for the caller to throw. An exception that is not a
		/// BaseException is wrapped in a GeneralException that keeps its message and holds the
		/// original as the inner exception.
		/// </summary>
		internal Exception LogError(Exception ex)
		{
			Error(ex);
			if (!(ex is BaseException))
			{
				return new GeneralException(ex.Message, ex);
			}
			return ex;
		}
	}
}
