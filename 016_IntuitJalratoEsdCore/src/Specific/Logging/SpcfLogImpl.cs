/*
 * Supplies the concrete logger that SpcfLog's factory creates, and builds the default log4net XML
 * that SpcfLog.DoInitialize stores as an in-memory configuration. The XML defines a console
 * appender and a buffered rolling file appender, and routes two logger hierarchies to the file
 * appender.
 */
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
	/// <summary>
	/// The internal SPCF default logging.
	/// </summary>
	public class SpcfLogImpl : Portable.Logging.SpcfLog
	{
		/// <summary>
		/// Internal Constructor that only SpcfLog factory method can call.
		/// </summary>
		public SpcfLogImpl ( string loggerName ) : base ( loggerName ) { }

		/// <summary>
		/// SpcfLog specific:
		/// Static method to generate the necessary XML for log4net configuration
		/// given a log file name.
		/// </summary>
		/// <returns>XML string initialized with</returns>
		protected override string GetDotNetXml(string defaultLogFullName)
		{
			SpcfStringBuilder retBuf = SpcfFactory.Instance.CreateStringBuilder();

			// Merge asks log4net to add these settings to any existing configuration rather than
			// replace it.
			retBuf.Append("<log4net update=\"Merge\">");
			retBuf.Append("<appender name=\"EsdDefaultConsoleAppender\" type=\"log4net.Appender.ConsoleAppender\" >");
			retBuf.Append("<layout type=\"log4net.Layout.PatternLayout\">");
			retBuf.Append("<conversionPattern value=\"%d [%t] %-5p %c [%x] - %m%n\" />");
			retBuf.Append("</layout>");
			retBuf.Append("</appender>\t");

			retBuf.Append("<appender name=\"EsdDefaultRollingLogFileAppender\" type=\"Intuit.Spc.Foundations.PrimarySpecific.Logging.CustomAppender.SpcfBufferedRollingFileAppender\">");
			// The path is XML-escaped so quotes or ampersands in it cannot break the attribute
			// value.
			retBuf.Append("<param name=\"File\" value=\"" + System.Security.SecurityElement.Escape(defaultLogFullName) + "\"/>");
			retBuf.Append("<param name=\"AppendToFile\" value=\"true\"/>");
			// Size-based rolling keeps four old files of up to 2MB beside the current one, about
			// 10MB of log in all.
			retBuf.Append("<param name=\"MaxSizeRollBackups\" value=\"4\"/>");
			retBuf.Append("<param name=\"MaximumFileSize\" value=\"2MB\"/>");
			retBuf.Append("<param name=\"BufferTime\" value=\"20\"/>");
			retBuf.Append("<param name=\"BufferSize\" value=\"2048\"/>");
			retBuf.Append("<param name=\"RollingStyle\" value=\"Size\"/>");
			retBuf.Append("<param name=\"StaticLogFileName\" value=\"true\"/>");
			retBuf.Append("<layout type=\"log4net.Layout.PatternLayout\">");
			retBuf.Append("<param name=\"ConversionPattern\" value=\"%d [%t] %-5p %c [%x] - %m%n\"/>");
			retBuf.Append("</layout>");

			retBuf.Append("</appender>");

			retBuf.Append("<logger name=\"Intuit.Spc.Esd\">");
			// With additivity off, events from Intuit.Spc.Esd do not also reach the Intuit.Spc
			// logger below, which would write each line to the same file twice.
			retBuf.Append("<additivity value=\"false\" />");
			retBuf.Append("<level value=\"Debug\" />");
			retBuf.Append("<appender-ref ref=\"EsdDefaultRollingLogFileAppender\" />");
			retBuf.Append("</logger>");

			retBuf.Append("<logger name=\"Intuit.Spc\">");
			retBuf.Append("<level value=\"Debug\" />");
			retBuf.Append("<appender-ref ref=\"EsdDefaultRollingLogFileAppender\" />");
			retBuf.Append("</logger>");

			retBuf.Append("</log4net>");
			return retBuf.ToString();
		}
	}
}
