/*
 * Builds channel names by joining domain, name, version, platform and a one-letter direction code
 * with "~". Inputs and the result are logged only when debug logging is on. The direction comes
 * from a class with a private constructor, so its values are the instances held in its static
 * fields, and the helper maps each to "F" or "T".
 */
using System;

using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.Core.Portable.Oip
{
	/// <summary>One-stop shop for OIP</summary>
	public class OipHelper
	{
		/// <summary>
		/// One logger, keyed by reflection to the declaring type, is shared by all instances.
		/// </summary>
		private static readonly DotNetLogger sLogger = DotNetLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private const string CHANNEL_NAME_FIELD_DELIMITER = "~";
		private const string FROM_SERVER_ABBREVIATION = "F";
		private const string TO_SERVER_ABBREVIATION = "T";

		protected const int MAX_MESSAGE_TTL = 315360000;

		protected const string MESSAGE_CONTENT_TYPE = "text/xml";

		protected const string CLASS_NAME_MESSAGE_PROPERTY = "CLASS_NAME";

		public virtual string CreateChannelName(string domain, string name, string version, string platform, ChannelDirectionEnum direction)
		{
			// Checking the level first skips building the concatenated message when debug logging
			// is off.
			if (sLogger.IsDebugEnabled)
			 sLogger.Debug(
				"CreateChannelName domain: '" +
				domain +
				"' name: '" +
				name +
				"' version: '" +
				version +
				"' platform: '" +
				platform +
				"' direction: '" +
				direction +
				"'");

			string returnValue;
			// For example, ("d","n","1","p",ToServer) gives "d~n~1~p~T". Null arguments
			// concatenate as empty text, and fields containing "~" are not escaped.
			returnValue =
				domain +
				CHANNEL_NAME_FIELD_DELIMITER +
				name +
				CHANNEL_NAME_FIELD_DELIMITER +
				version +
				CHANNEL_NAME_FIELD_DELIMITER +
				platform +
				CHANNEL_NAME_FIELD_DELIMITER +
				GetAbbreviationForChannelDirection(direction);

			if (sLogger.IsDebugEnabled) sLogger.Debug("CreateChannelName returning: '" + returnValue + "'");

			return returnValue;
		}

		private string GetAbbreviationForChannelDirection(ChannelDirectionEnum direction)
		{
			if (direction == ChannelDirectionEnum.FromServer)
			{
				return FROM_SERVER_ABBREVIATION;
			}
			if (direction == ChannelDirectionEnum.ToServer)
			{
				return TO_SERVER_ABBREVIATION;
			}
			// Reached for null or any other instance, because == compares references here.
			throw new ArgumentOutOfRangeException("Programming error. Unsupported direction: " + direction);
		}
	}

	public class ChannelDirectionEnum
	{
		public static ChannelDirectionEnum FromServer = new ChannelDirectionEnum("FromServer");
		public static ChannelDirectionEnum ToServer = new ChannelDirectionEnum("ToServer");

		private ChannelDirectionEnum(string name)
         {
               mName = name;
         }

         public override string ToString()
         {
			// Returns the name given at construction, which is what the debug log prints for
			// direction.
			return mName;
         }

		private string mName;
	}
}
