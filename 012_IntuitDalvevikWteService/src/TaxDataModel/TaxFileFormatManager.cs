/*
 * Decides which format a tax file uses and reports the configured default format.
 * IdentifyTaxFileFormat opens a file only if its extension ends in one of two year extensions. It
 * then checks the start of the first text line against two markers, and anything else stays
 * Unknown. GetLatestFileFormat reads a format name from configuration and parses it into the enum,
 * keeping SOAPServicesCurrentFormat if that throws. Both methods log errors instead of throwing,
 * and both log the result.
 */
using System;
using System.Text;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System.IO;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  public static class TaxFileFormatManager
  {
    /// <summary>
    /// The comparison is made against the upper-cased extension with EndsWith, so ".tax2023" also
    /// matches; the leading dot that Path.GetExtension keeps does not get in the way.
    /// </summary>
    private const string CYDefaultFileExtension = "TAX2023";
    private const string LYDefaultFileExtension = "TAX2022";
    private const string BINARY_FILE_IDENTIFIER = "TTFN";
    private const string ZIP_FILE_IDENTIFIER = "PK";

    public static TaxFileFormat GetLatestFileFormat()
    {
      TaxFileFormat format = TaxFileFormat.SOAPServicesCurrentFormat;

      try
      {
        format = GetDefaultFileFormat();
      }
      catch (Exception ex)
      {
        Logger.Instance().Error(ex);
      }

      Logger.Instance().Info("FileIO.TaxFileFormatManager --> TaxFileFormat: " + format.ToString());
      return format;
    }

    public static TaxFileFormat IdentifyTaxFileFormat(string filePath)
    {
      TaxFileFormat format = TaxFileFormat.Unknown;

      try
      {
        if (IsValidFileExtension(filePath))
        {
          // FirstOrDefault stops after the first line; an empty file gives null, so the format
          // stays Unknown.
          string firstLineOfFile = File.ReadLines(filePath).FirstOrDefault();
          if (!string.IsNullOrEmpty(firstLineOfFile))
          {
            if (firstLineOfFile.StartsWith(BINARY_FILE_IDENTIFIER))
            {
              format = TaxFileFormat.BinaryFormat;
            }
            else if (firstLineOfFile.StartsWith(ZIP_FILE_IDENTIFIER))
            {
              format = TaxFileFormat.SOAPServicesCurrentFormat;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.Instance().Error(ex);
      }

      Logger.Instance().Info("FileIO.TaxFileFormatManager.IdentifyTaxFileFormat --> TaxFileFormat: " + format.ToString());
      return format;
    }
    
    private static bool IsValidFileExtension(string filePath)
    {
      bool isValid = false;
      string fileExtension = Path.GetExtension(filePath);
      if (!string.IsNullOrEmpty(fileExtension))
      {
        if (fileExtension.ToUpper().EndsWith(CYDefaultFileExtension) ||
            fileExtension.ToUpper().EndsWith(LYDefaultFileExtension))
        {
          isValid = true;
        }
      }
      return isValid;
    }

    private static TaxFileFormat GetDefaultFileFormat()
    {
      // A missing key falls back to the BinaryFormat name; Enum.Parse throws on a name that is not
      // a member, and GetLatestFileFormat catches that.
      string defaultFormat = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(TaxReturnServiceConst.DefaultTaxFileFormatKey, TaxFileFormat.BinaryFormat.ToString());
      return (TaxFileFormat)Enum.Parse(typeof(TaxFileFormat), defaultFormat);
    }

  }
}
