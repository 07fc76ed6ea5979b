using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;

namespace Intuit.Dalvevik.Map.Config
{
  /// <summary>
  /// This IConfigurationProcessorStrategy will attempt to replace any PathFinder style macros in the configuration system values
  /// </summary>
  public class XmlFolderMapperStrategy : IConfigurationProcessorStrategy
  {
    #region IConfigurationProcessorStrategy Members

    /// <summary>
    /// Replace any PathFinder style macros in the result
    /// </summary>
    /// <param name="key"></param>
    /// <param name="input"></param>
    /// <returns></returns>
    public object LoadingEntry(string key, object input)
    {
      // A value that is not a string becomes null here, which ReplaceMacroFolder passes
      // through, so the value itself is returned.
      string input_str = input as string;
      string replacedInput = ReplaceMacroFolder(input_str);
      // Only entries where a macro was actually resolved are remembered, keyed by entry name and
      // holding their unexpanded text.
      if (replacedInput != input_str)
      {
        // Save replaced string
        ReplacedInputs[key] = input_str;
      }
      return replacedInput ?? input;
    }

    /// <summary>
    /// Return the saved string if it exists, else return the input itself
    /// </summary>
    /// <param name="key"></param>
    /// <param name="input"></param>
    /// <returns></returns>
    public object StoringEntry(string key, object input)
    {
      // If we have previously replaced
      if (ReplacedInputs.ContainsKey(key) == true)
      {
        // The saved text is expanded again now, so the comparison reflects the paths PathFinder
        // currently resolves.
        string savedInput = ReplacedInputs[key];
        string savedMacroReplacedInput = ReplaceMacroFolder(savedInput);
        string newMacroReplacedInput = input as String;
        if (newMacroReplacedInput != savedMacroReplacedInput)
        {
          Logger.Instance().Warn(String.Concat("Attempting to store an entry with a macro reference with a entry that has been modified",
            Environment.NewLine,
            "Original Entry: ",
            savedInput,
            Environment.NewLine,
            "Macro Replaced Entry: ",
            savedMacroReplacedInput,
            Environment.NewLine,
            "Entry Requested to be Stored: ",
            newMacroReplacedInput));
          // Only log warnings when the result being stored is not the same as the result of replacing the original
        }
        // Always writes back the unexpanded original, so macros survive a save. A value the caller
        // changed is replaced by the original, with only the warning above.
        return savedInput;
      }
      else
      {
        // Not replaced previously
        return input;
      }
    }

    #endregion
    #region Main functionality

    /// <summary>
    /// Replaces each macro in the input with the absolute path PathFinder resolves for it.
    /// </summary>
    public static string ReplaceMacroFolder(string input)
    {
      if (string.IsNullOrEmpty(input) == true)
      {
        return input;
      }
      string allMacrosReplacedString = input;
      // Matches come from the original input, and each Replace swaps every occurrence of that
      // notation. A macro PathFinder cannot resolve is left as written.
      foreach (Match m in Regex.Matches(input, MacroHelper.MacroPattern))
      {
        // This is the macro's shorthand name (something like user/files)
        string macroNotation = m.ToString();
        string description = MacroHelper.StripMacroSign(macroNotation);
        string replacement = string.Empty;

        // Attempt to read the macro from PathFinder
        if (PathFinder.TryGetAbsolutePath(description, out replacement) == true)
        {
          // The expanded path is placed inside XML configuration text, so characters such as &
          // must be escaped; for example, "a&b" becomes "a&amp;b".
          replacement = XmlEscape(replacement);
          // Replace the macro in the config string
          allMacrosReplacedString = allMacrosReplacedString.Replace(macroNotation, replacement);
        }
      }
      return allMacrosReplacedString;
    }

    /// <summary>
    /// Should amake xml safe string
    /// </summary>
    /// <param name="toEscape"></param>
    /// <returns></returns>
    public static string XmlEscape(string toEscape)
    {
      using (StringWriter sw = new StringWriter())
      {
        XmlWriterSettings settings = new XmlWriterSettings();
        // Fragment conformance lets the writer emit bare text with no root element or XML
        // declaration.
        settings.ConformanceLevel = ConformanceLevel.Fragment;
        using (XmlWriter writer = XmlWriter.Create(sw, settings))
        {
          // In element text only characters such as <, > and & are escaped; quotes are left as
          // they are.
          writer.WriteString(toEscape);
        }
        // Read after the writer is disposed so that its buffered output has been flushed into the
        // StringWriter.
        return sw.ToString();
      }
    }
    #endregion
    #region Internals
    /// <summary>
    /// This dictionary keeps track of the key/values that have been replaced
    /// to check if they have been modified and loaded
    /// </summary>
    private Dictionary<string, string> myReplacedInputs;

    /// <summary>
    /// This lazy-instantiates the replaced inputs
    /// </summary>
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
    #endregion
  }
}
