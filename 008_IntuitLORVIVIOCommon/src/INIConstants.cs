/*
 * Constants for reading settings from an INI file: the file name, the General section, the keys
 * and their fallback values. The timeout default is stored as the string 30000, in milliseconds.
 */
namespace Intuit.LORVIVIO.Common
{
   public static class INIConstants
   {
      public const string GeneralAttribute = "General";
      public const string TimeOutKey = "TimeoutInMilliseconds";
      public const string TimeOutDefaultValue = "30000";
      public const string POSShellINIFileName = "posshell.ini";
      public const string IntuitSupportURLKey = "IntuitSupportURL";
      public const string IntuitSupportURLValue = "http://support.example/support/ProductUpdates.aspx?lid=UpdateDownloads(SUB%20HDR)";
   }
}
