/*
 * Copies single files and whole directory trees, and normalises paths, mapping .NET file-system
 * exceptions either to a false result or to Spcf exceptions. CopyDirectory first rebuilds the
 * source's folder structure under the target, then copies each file through CopyFile, stopping at
 * the first file that reports false. GetFullPath resolves a path and strips trailing separators
 * through RemoveTrailingFileSeparator. That method leaves drive roots intact by asking IsRoot,
 * which compares against the logical drives from RootsArray.
 */
using System;
using System.IO;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{

  /// <summary>
  ///   <para>
  ///     .NET version of SpcfFileUtil.
  ///   </para>
  /// </summary>
  internal static class SpcfFileUtil
  {

    /// <summary>
    /// Returns false when the source file is missing or the copy fails on bad arguments. Throws
    /// when the target already exists, or on directory, path, I/O or access failures.
    /// </summary>
    public static bool CopyFile(string sourcePath, string targetPath)
    {

      // Check for source not found.
      bool okay = File.Exists(sourcePath);
      if (!okay)
      {
        return false;
      }

      // Check for existing file.
      okay = File.Exists(targetPath);
      // An existing target is an error rather than false, and File.Copy is called with overwrite
      // false, so a file is never replaced.
      if (okay)
      {
        throw new SpcfFileAlreadyExistsException();
      }

      // Check for source directory.
      okay = Directory.Exists(sourcePath);
      if (okay)
      {
        return false;
      }

      // Copy the file.
      try
      {
        File.Copy(sourcePath, targetPath, false);
        return true;
      }
      catch (ArgumentNullException e)
      {
        return false;
      }
      catch (ArgumentException e)
      {
        return false;
      }
      catch (DirectoryNotFoundException e)
      {
        throw new SpcfIOException(e);
      }
      catch (FileNotFoundException e)
      {
        return false;
      }
      catch (PathTooLongException e)
      {
        throw new SpcfIOException(e);
      }
      catch (UnauthorizedAccessException e)
      {
        throw new SpcfSecurityException(e);
      }
      catch (NotSupportedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (IOException e)
      {
        throw new SpcfIOException(e);
      }
    }

    /// <summary>
    /// Files copied before a failure stay in the target; nothing is rolled back.
    /// </summary>
    public static bool CopyDirectory(string sourcePath, string targetPath)
    {
      try
      {

      bool okay;

      // Check for source not found.
      okay = Directory.Exists(sourcePath);
      if (!okay)
      {
        return false;
      }

      // Create target path if needed.
      // Do this first to make sure we can create files in the target path.
      okay = Directory.Exists(targetPath);
      if (!okay)
      {
        Directory.CreateDirectory(targetPath);
      }

        // Replicate directory tree.
        string[] dirs = Directory.GetDirectories(sourcePath, "*",
            SearchOption.AllDirectories);
        for (int i = 0; i < dirs.Length; i++)
        {
          // Example with a backslash separator: source C:\a and entry C:\a\b\c give subpath \b\c,
          // so the directory created is targetPath + \b\c.
          string subpath = Path.DirectorySeparatorChar + dirs[i].Substring(sourcePath.Length).TrimStart(
              Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
          okay = Directory.Exists(targetPath + subpath);
          if (!okay)
          {
            Directory.CreateDirectory(targetPath + subpath);
          }
        }

        // Copy the files.
        bool result = true;
        string[] files = Directory.GetFiles(sourcePath, "*",
            SearchOption.AllDirectories);
        // The loop ends at the first CopyFile that returns false, and that false is the result; an
        // existing target file throws out of CopyFile instead.
        for (int i = 0; ((i < files.Length) && result); i++)
        {
          string subpath = Path.DirectorySeparatorChar + files[i].Substring(sourcePath.Length).TrimStart(
              Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
          result = CopyFile(files[i], targetPath + subpath);
        }
        return result;
      }
      catch (ArgumentNullException e)
      {
        return false;
      }
      catch (ArgumentOutOfRangeException e)
      {
        return false;
      }
      catch (ArgumentException e)
      {
        return false;
      }
      catch (DirectoryNotFoundException e)
      {
        throw new SpcfIOException(e);
      }
      catch (FileNotFoundException e)
      {
        return false;
      }
      catch (PathTooLongException e)
      {
        throw new SpcfIOException(e);
      }
      catch (UnauthorizedAccessException e)
      {
        throw new SpcfSecurityException(e);
      }
      catch (NotSupportedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (IOException e)
      {
        throw new SpcfIOException(e);
      }
    }

    /// <summary>
    /// A failure in Path.GetFullPath falls back to the input path unchanged, or to an empty string
    /// for null, instead of throwing.
    /// </summary>
    public static string GetFullPath(string path)
    {
      // This is derived from Java's File.getAbsolutePath().

      // Initial path.
      string fullPath = "";
      try
      {
        fullPath = Path.GetFullPath(path);
      }
      catch (Exception e)
      {
        bool okay = (path == null);
        if (okay)
        {
          fullPath = "";
        }
        else
        {
          fullPath = path;
        }
      }

      // Remove trailing file separator (if any).
      fullPath = RemoveTrailingFileSeparator(fullPath);

      return fullPath;
    }

    public static string RemoveTrailingFileSeparator(string path)
    {

      // Null is handed back as null.
      bool okay = (path == null);
      if (okay)
      {
        return path;
      }

      string result = path;

      // Optimize for empty string (not root when empty string).
      okay = IsRoot(result);
      // A root such as C:\ keeps its trailing separator. Any other path loses every trailing
      // separator, so with a backslash separator, dir\\ becomes dir.
      if (!okay)
      {
        string fileSeparator = SpcfSystem.FileSeparator;
        while (result.EndsWith(fileSeparator))
        {
          result = result.Substring(0, (result.Length - 1));
        }
      }

      return result;
    }

    public static bool IsRoot(string path)
    {
      // This is derived from Java's FileSystem.isRoot().

      bool okay = (path == null);
      if (okay)
      {
        return false;
      }

      string[] roots = RootsArray;
      okay = (roots == null);
      if (okay)
      {
        return false;
      }

      for (int i = 0; i < roots.Length; i++)
      {
        // ToUpper on both sides makes the match ignore letter case, so c:\ equals the root C:\.
        okay = path.ToUpper().Equals(roots[i].ToUpper());
        if (okay)
        {
          return true;
        }
      }

      return false;
    }

    public static string[] RootsArray
    {
      get
      {
        try
        {
          // The drives are queried afresh on every call. An I/O or access failure gives an empty
          // array, which makes IsRoot return false for every path.
          return Directory.GetLogicalDrives();
        }
        catch (IOException e)
        {
          return new string[0];
        }
        catch (UnauthorizedAccessException e)
        {
          return new string[0];
        }
      }
    }

  }
}
