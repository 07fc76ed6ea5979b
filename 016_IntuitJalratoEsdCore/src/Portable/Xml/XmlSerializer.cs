/*
 * Static ToXml and FromXml check their arguments, then create a fresh XmlSerializerImpl for each
 * call and delegate to its DoToXml or DoFromXml. FromXml rejects a null obj and a null or empty
 * xml before any implementation is built.
 */
using Intuit.Jalrato.Esd.Core.Util;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace Intuit.Jalrato.Esd.Core.Portable.Xml
{
	// http://stackoverflow.com/questions/2903252/portable-class-library-and-java-like-reflection

	public abstract class XmlSerializer
	{
		#region - Methods and members -

		public abstract string DoToXml(object obj);

		public abstract object DoFromXml(object obj, string xml);
		#endregion

		#region - Non-public members -

		protected XmlSerializer()
		{
			// No implementation.
		}

		/// <summary>
		/// Builds a new instance on every call; nothing is cached between conversions.
		/// </summary>
		protected static XmlSerializer CreateInstance()
		{
			return new Specific.Xml.XmlSerializerImpl();
		}

		#endregion
		
		#region - Public methods -

		public static string ToXml(object obj)
		{
			ParamValidator.CheckIsNotNull(obj, "obj");
			return XmlSerializer.CreateInstance().DoToXml(obj);
		}

		public static object FromXml(object obj, string xml)
		{
			ParamValidator.CheckIsNotNull(obj, "obj");
			ParamValidator.CheckIsNotNullOrEmptyString(xml, "xml");
			return XmlSerializer.CreateInstance().DoFromXml(obj, xml);
		}

		#endregion
	}
}
