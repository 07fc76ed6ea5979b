/*
 * Finds an image by file name, with or without its extension, among files gathered from two
 * folders, and returns it as a BitmapImage. The name-to-path dictionary is filled lazily on the
 * first SearchImage call, and later calls reuse it without rescanning the disk. Lookup is a
 * linear, case-insensitive scan of that dictionary, and only files still present on disk are
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.ViewModel {
  public static class ImageCache {
    /// <summary>
    /// Keyed by file name with extension and valued by full path; the first file seen with a given
    /// name keeps the slot.
    /// </summary>
    private static Dictionary<string, string> imgCache = new Dictionary<string, string>();
    /// <summary>
    /// Set only after BuildCache returns, so a scan that found nothing still counts as done.
    /// </summary>
    private static bool cachePresent = false;

    public static BitmapImage SearchImage(string searchName) {
      if (searchName == null) {
        return null;
      }
      if (!cachePresent) {
        BuildCache();
        cachePresent = true;
      }
      string searchNameLowerCase = searchName.ToLower();
      // Example: searching "Logo" matches a key "logo.PNG" through its extension-less form, and
      // searching "LOGO.png" matches that key directly.
      foreach (KeyValuePair<string, string> entry in imgCache) {
        string keyLowerCase = entry.Key.ToLower();
        string keyLowerCaseWithoutExtention = Path.GetFileNameWithoutExtension(keyLowerCase);
        if (string.Equals(keyLowerCase, searchNameLowerCase, System.StringComparison.CurrentCultureIgnoreCase) ||
          string.Equals(keyLowerCaseWithoutExtention, searchNameLowerCase, System.StringComparison.CurrentCultureIgnoreCase)) {
          Uri fileUri = new Uri(entry.Value);
          // An entry whose file was removed since the scan, or whose format is not supported, is
          // skipped, and the scan continues with later entries.
          if (File.Exists(fileUri.OriginalString)) {
            try {
              return new BitmapImage(fileUri);
            } catch (NotSupportedException ex) {
              Logger.Instance().Debug("ImageCache.SearchImage threw NotSupportedException: ", ex);
            }
          }
        }
      }
      return null;
    }

    [Localizable(false)]
    private static void BuildCache() {
      // The base folder is the directory PathFinder reports, replaced in design mode by a path
      // under the DEVROOT environment variable; either way local/img/ is appended.
      string TemplateFilesDir = PathFinder.GetCompleteExecutingAssemblyDirectory();
      if (IsDesignMode) {
        TemplateFilesDir = Environment.GetEnvironmentVariable("DEVROOT") + Path.DirectorySeparatorChar.ToString() +
                           "Resource" + Path.DirectorySeparatorChar.ToString() +
                           "Win" + Path.DirectorySeparatorChar.ToString() +
                           "PER";
      }
      TemplateFilesDir += Path.DirectorySeparatorChar.ToString() +
                          "local" + Path.DirectorySeparatorChar.ToString() +
                          "img" + Path.DirectorySeparatorChar.ToString();

      try {
        // Every file in that folder is taken, whatever its extension.
        foreach (string fileDirectory in Directory.GetFiles(TemplateFilesDir, "*.*")) {
          var fileInfo = new FileInfo(fileDirectory);
          try {
            // Add throws on a name already present; the exception is logged and the earlier path
            // is kept.
            imgCache.Add(fileInfo.Name, fileDirectory);
          } catch (Exception ex) {
            Logger.Instance().Debug("ImageCache.BuildCache threw ArgumentException: ", ex);
          }
        }

        //////Search with new dependency on EasyStep documents.
        if (IsDesignMode) {
          TemplateFilesDir = Environment.GetEnvironmentVariable("DEVROOT") + Path.DirectorySeparatorChar.ToString() +
            "Resource" + Path.DirectorySeparatorChar.ToString() +
            "Win" + Path.DirectorySeparatorChar.ToString() +
            "PER" + Path.DirectorySeparatorChar.ToString() +
            "local" + Path.DirectorySeparatorChar.ToString() +
            "EasyStep" + Path.DirectorySeparatorChar.ToString();
        } else {
          // Outside design mode the second folder comes from configuration; if it is absent or not
          // a usable path, GetFiles throws and the outer catch ends the build, keeping the img
          // entries already added.
          TemplateFilesDir = ConfigManager.GetConfiguration("WntaConfiguration").GetString("Intuit.Dalvevik.Map.ViewModel.EasyStepImagesPath", string.Empty);
        }
        //////Add JPG
        foreach (string fileDirectory in Directory.GetFiles(TemplateFilesDir, "*.JPG")) {
          // Only JPG, PNG, BMP, GIF and JPEG files are read from this second folder, one pattern
          // per loop.
          var fileInfo = new FileInfo(fileDirectory);
          try {
            imgCache.Add(fileInfo.Name, fileDirectory);
          } catch (Exception ex) {
            Logger.Instance().Debug("ImageCache.BuildCache threw ArgumentException: ", ex);
          }
        }

        //////Add PNG
        foreach (string fileDirectory in Directory.GetFiles(TemplateFilesDir, "*.PNG")) {
          var fileInfo = new FileInfo(fileDirectory);
          try {
            imgCache.Add(fileInfo.Name, fileDirectory);
          } catch (Exception ex) {
            Logger.Instance().Debug("ImageCache.BuildCache threw ArgumentException: ", ex);
          }
        }


        //////Add BMP
        foreach (string fileDirectory in Directory.GetFiles(TemplateFilesDir, "*.BMP")) {
          var fileInfo = new FileInfo(fileDirectory);
          try {
            imgCache.Add(fileInfo.Name, fileDirectory);
          } catch (Exception ex) {
            Logger.Instance().Debug("ImageCache.BuildCache threw ArgumentException: ", ex);
          }
        }
        //////Add GIF
        foreach (string fileDirectory in Directory.GetFiles(TemplateFilesDir, "*.GIF")) {
          var fileInfo = new FileInfo(fileDirectory);
          try {
            imgCache.Add(fileInfo.Name, fileDirectory);
          } catch (Exception ex) {
            Logger.Instance().Debug("ImageCache.BuildCache threw ArgumentException: ", ex);
          }
        }
        //////Add JPEG
        foreach (string fileDirectory in Directory.GetFiles(TemplateFilesDir, "*.JPEG")) {
          var fileInfo = new FileInfo(fileDirectory);
          try {
            imgCache.Add(fileInfo.Name, fileDirectory);
          } catch (Exception ex) {
            Logger.Instance().Debug("ImageCache.BuildCache threw ArgumentException: ", ex);
          }
        }
      } catch (DirectoryNotFoundException ex) {
        // A missing folder aborts all remaining loops, and it is logged only outside design mode.
        if (!IsDesignMode) {
          Logger.Instance().Debug("ImageCache.SearchImage threw DirectoryNotFoundException", ex);
        }
      } catch (ArgumentException ex) {
        Logger.Instance().Debug("ImageCache.BuildCache threw ArgumentException: ", ex);
      }
    }

    public static bool IsDesignMode {
      get {
        // WPF designers override this property's default metadata to true, so reading the default
        // tells whether code runs inside a designer.
        return (bool)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject)).Metadata.DefaultValue;
      }
    }
  }
}
