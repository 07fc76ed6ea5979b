/*
 * Expands folder macros in configuration values when they are loaded and puts the raw macro text
 * back when they are stored. LoadingEntry records, per key, the unexpanded string whenever
 * expansion changed it. StoringEntry uses that record, so a round trip writes the macro form
 * rather than the resolved path. ReplaceMacroFolder does the expansion and can also be called on
 * its own.
 */
using System;
using System.Collections.Generic;

using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Map.Config
{
  using Intuit.Dalvevik.Map.Interface;

  public class FolderMapperStrategy:IConfigurationProcessorStrategy
  {
    public FolderMapperStrategy()
    {
    }

    /// <summary>
    /// Maps each key to its string as it was before expansion; LoadingEntry fills it, and only for
    /// keys whose value actually changed.
    /// </summary>
    private Dictionary<string, string> myReplacedInputs;
    private Dictionary<string, string> ReplacedInputs 
    {
      get
      {
        if (myReplacedInputs == null)
        {
          myReplacedInputs = new Dictionary<string, string>();
        }
        return myReplacedInputs;
      }
    }

   

    #region IConfigurationProcessorStrategy Members


    public object LoadingEntry(string key, object input)
    {
      // A non-string input is not expanded and is returned as it is.
      string uninterpretedFolder = input as string;
      string interpretedFolder = ReplaceMacroFolder(uninterpretedFolder);

      // Keys whose value held no resolvable macro are not recorded, so StoringEntry passes their
      // values through unchanged.
      if  (interpretedFolder != uninterpretedFolder)
      {
        ReplacedInputs[key] = uninterpretedFolder;
      }

      return interpretedFolder ?? input;
    }

    public object StoringEntry(string key, object input)
    {
      if (ReplacedInputs.ContainsKey(key))
      {
        string oldFolder = ReplacedInputs[key];
        string interpretedFolder = ReplaceMacroFolder(oldFolder);
        string newInput = input as string;

        // Re-expands the remembered raw value and compares it with the value being stored; a
        // difference is only logged, and the raw macro string is still returned.
        if (newInput != interpretedFolder)
        {
          Logger.Instance().Warn("Attempting to store an entry with a macro reference with a entry that has been modified" + Environment.NewLine +
                                 "Original Entry: "+ oldFolder + Environment.NewLine +
                                 "Macro Replaced Entry: " + interpretedFolder + Environment.NewLine +
                                 "Entry Requested to be Stored: " + newInput);
        }

        return oldFolder;
      }
      else
        return input;
    }

    public static string ReplaceMacroFolder(string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return input;
      }

      string replacedInput = input;

      // Each {{...}} token is stripped to its name and resolved by PathFinder, e.g.
      // "{{MYCUSTOMFOLDER}}\logs" becomes "P\logs" when that name resolves to P. Unresolvable
      // tokens stay as written, and Replace substitutes every occurrence of a token at once.
      foreach (Match match in Regex.Matches(input, MacroHelper.MacroPattern))
      {
        string matchPattern = match.ToString();
        string matchString = MacroHelper.StripMacroSign(matchPattern);

        string convertedPath = string.Empty;

        if(PathFinder.TryGetAbsolutePath(matchString, out convertedPath))
        {
          replacedInput = replacedInput.Replace(matchPattern,convertedPath);
        }
      }
      return replacedInput;
    }

    #endregion
  }
}
