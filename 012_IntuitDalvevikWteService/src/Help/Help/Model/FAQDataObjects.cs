/*
 * Holds the data types used by the help feature and builds file paths for help content.
 * ExtraHelpTopicItem is a plain property bag for one help topic. QuestionItem and QuestionList are
 * filled by Newtonsoft.Json deserialization of a JSON object whose "posts" array holds question
 * entries. HelpDirectory turns a help type name plus a base path into the path of a help ".xml"
 * file. That base path is either the caller's folder or a folder found by searching under the
 * configured form path.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Documents;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;

#endregion

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model
{
    /// <summary>
    /// Spec item containing information about current tax tiop item
    /// </summary>
    public class ExtraHelpTopicItem
    {
        /// <summary>
        /// Gets or sets name of the xhelp topic.
        /// </summary>
        public string TopicContentName { get; set; }

        /// <summary>
        /// Gets or sets display name of the MetaHelp.
        /// </summary>
        public string TopicDisplayName { get; set; }

        /// <summary>
        /// Gets or sets current SKU Name.
        /// </summary>
        public VariantConst.EditionNames CurrentTopicSKU { get; set; }
        
        /// <summary>
        /// Gets or sets tag.
        /// </summary>
        public string TTLCTopicTag { get; set; }

    }

    /// <summary>
    /// The JsonProperty attributes map the JSON keys "id", "modal_url", "url" and "title" onto
    /// these properties during Newtonsoft deserialization.
    /// </summary>
    public class QuestionItem
    {
        private string questionTitle;

        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string QuestionId { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "modal_url")]
        public string ModalUrl { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "title")]
        public string QuestionTitle
        {
            // Long titles are cut for display: a 70-character title returns its first 64
            // characters plus "...", which is 67 characters in all. Titles of 64 characters or
            // fewer, and null, are returned unchanged. The full text stays in the backing field.
            get
            {
                if (this.questionTitle != null && this.questionTitle.Length > 64)
                {
                    return string.Format("{0}...", this.questionTitle.Substring(0, 64));
                }
                else
                {
                    return this.questionTitle;
                }
            }

            set
            {
                this.questionTitle = value;
            }
        }
    }

    public class QuestionList
    {
        /// <summary>
        /// Newtonsoft leaves this list null when the JSON has no "posts" key, so callers must
        /// handle null as well as an empty list.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "posts")]
        public List<QuestionItem> QuestionItems { get; set; }
    }

    /// <summary>
    /// Help directories for each help type
    /// </summary>
    class HelpDirectory
    {
        /// <summary>
        /// Maps a HelpType name, as produced by ToString, to the subfolder and file-name stem
        /// appended to a help path. It is built on first access and reused afterwards, so callers
        /// must pass the exact enum names.
        /// </summary>
        private static Hashtable helpPath;

        private static Hashtable HelpPath
        {
            get
            {
                if (helpPath == null)
                {
                    helpPath = new Hashtable();
                    helpPath[HelpType.HandRHelp.ToString()] = "\\help\\irs";
                    helpPath[HelpType.EfileInst.ToString()] = "\\app\\app"; 
                    helpPath[HelpType.ProgramHelp.ToString()] = "\\prghelp\\prg";
                    helpPath[HelpType.Faq.ToString()] = "\\faq";
                    helpPath[HelpType.GovInst.ToString()] = "\\govinst";
                    helpPath[HelpType.HyperHelp.ToString()] = "\\hyper";
                    helpPath[HelpType.TaxHelp.ToString()] = "\\taxhelp";
                    helpPath[HelpType.Xrefer.ToString()] = "\\xrefer";
                }

                return helpPath;
            }
        }

        /// <summary>
        /// Worked example: helpType "Faq" with path "C:\forms" gives "C:\forms\dhtmlHelp\faq.xml".
        /// A help type missing from the map adds no stem, giving "C:\forms\dhtmlHelp.xml". A null
        /// or empty helpType or path returns null.
        /// </summary>
        public static string GetAbsoluteHelpPath(string helpType, string screenId, string path)
        {
            if (string.IsNullOrEmpty(helpType) || string.IsNullOrEmpty(path))
            {
                return null;
            }

            // The literal "application" does not name a folder. It is replaced by the directory of
            // an "application.config" file found under the form path, or by "" when none is found,
            // in which case the result starts directly with the help stem.
            if(path == "application")
                path = GetFormsetPath(path + ".config");
            else
            {
                path += "\\dhtmlHelp";
            }
               
            

            if (HelpPath.ContainsKey(helpType))
            {
                path += (string)HelpPath[helpType];
            }

            path += ".xml";
            return path;
        }

        /// <summary>
        /// The search index of the given name, in the help folder of the form path.
        /// </summary>
        public static string GetAbsoluteHelpIndexPath(string indexName)
        {
            return GetFormPath() + "\\dhtmlHelp\\" + indexName;
        }

        private static string GetFormPath()
        {
            return ConfigManager.GetConfiguration(ConfigConst.ProductConfiguration).GetString("EngineOptions.FormPath1", string.Empty);
        }

        /// <summary>
        /// Searches every subfolder of the configured form path for fileName. It returns the
        /// directory of the first match whose full path contains "dhtml". It returns "" when the
        /// form path is not configured, no file matches, or the folder is missing (that case is
        /// logged). Any other file-system exception is not caught here and reaches the caller.
        /// </summary>
        private static string GetFormsetPath(string fileName)
        {
            string path = GetFormPath();

            if (string.IsNullOrEmpty(path))
            {
                return "";
            }

            string[] allOpenXMLFiles;
            try
            {
                allOpenXMLFiles = Directory.GetFiles(path, fileName, SearchOption.AllDirectories);
            }
            catch (DirectoryNotFoundException ex)
            {
                Logger.Instance().Error(string.Format("Cannot find directory: {0}", path), ex);
                return "";
            }
            if (allOpenXMLFiles.Length > 0)
            {
                foreach(string filePath in allOpenXMLFiles )
                {
                    if (filePath.Contains("dhtml"))
                    {
                        return Path.GetDirectoryName(filePath);
                    }
                }
            }
            return "";
        }
    }
}
