using System;
using System.IO;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// A return file on disk: its path, its status value from the registry, the template it was
  /// saved under, and the file's last write date and time.
  /// </summary>
  public class ReturnInfo
  {
    public ReturnInfo(string fileName, string status, string templateId)
    {
      FileName = fileName;
      Status = status;
      TemplateId = templateId;
      if (File.Exists(fileName))
      {
        DateTime written = File.GetLastWriteTime(fileName);
        ModDate = written.ToShortDateString();
        ModTime = written.ToLongTimeString();
      }
    }

    public string FileName { get; private set; }
    public string Status { get; private set; }
    public string TemplateId { get; private set; }
    public string ModDate { get; set; }
    public string ModTime { get; set; }

    public override bool Equals(object obj)
    {
      ReturnInfo other = obj as ReturnInfo;
      return other != null && string.Equals(FileName, other.FileName, StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode()
    {
      return FileName == null ? 0 : FileName.ToLowerInvariant().GetHashCode();
    }
  }
}
