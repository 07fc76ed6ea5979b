using System;
using System.Text;
using Intuit.Dalvevik.Map.Win32;
using System.Diagnostics.CodeAnalysis;
using Intuit.Dalvevik.Map.Win32.NativeDataType;

namespace Intuit.Dalvevik.Map
{
  /// <summary>
	/// Contains information about XP version specific logging paths accesed through SHGetSpecialFolderPath.
	/// </summary>
  public static class ShellFolder
	{
    [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
    public static readonly int BaseDirMaxSize = 2048;
    /// <summary>
    /// path must be a StringBuilder with room for the whole folder path. fCreate asks the shell to
    /// create the folder if it is missing. No owner window is passed, and the result reports
    /// whether the path was obtained.
    /// </summary>
    public static bool SHGetSpecialFolderPath(StringBuilder path, ShellFolderId folderId, bool fCreate)
    {
        bool pathExists = NativeMethods.SHGetSpecialFolderPath(IntPtr.Zero, path, folderId, fCreate);
        // The trace text is built only when tracing is enabled.
        if (Logger.Instance().IsTraceEnabled() == true)
        {
          StringBuilder sb = new StringBuilder(BaseDirMaxSize);
          sb.AppendFormat("SHGetSpecialFolderPath: {0} = {1}", folderId, path);
          Logger.Instance().Trace(sb);
        }
        return pathExists;
    }

    /// <summary>
    /// Converts a shell folder name into a ShellFolderId enum.
    /// </summary>
    /// <param name="shellFolderName">shellFolderName from the ShellFolderId enumeration.</param>
    /// <returns>A enum representing a shell folder.</returns>
    public static ShellFolderId ShellFolderIdFromName(string shellFolderName)
    {
      Array shellFolderIds = Enum.GetValues(typeof(ShellFolderId));

      foreach (ShellFolderId id in shellFolderIds)
      {
        // The match is exact and case-sensitive on the enum name. A name with no match falls
        // through to the ArgumentException below.
        if (shellFolderName == id.ToString())
        {
          return id;
        }
      }

      StringBuilder strBld = new StringBuilder();
      strBld.AppendFormat("ShellFolderIdFromName: {0} is not a shellFolderName name.  See shellFolderName in the ShellFolderId enumeration documetation", shellFolderName);
      throw new ArgumentException(strBld.ToString());
    }
  }
}
