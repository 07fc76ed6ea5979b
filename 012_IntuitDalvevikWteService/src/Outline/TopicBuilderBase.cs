/*
 * Gives topic list builders the main topic list path, an application name read from configuration
 * and cached, and MakeTopicList, which deserializes a topic list XML file into a TopicListType.
 * Subclasses load the main and nested lists through MakeTopicList and pass ApplicationName to each
 * entry's ReplaceApplicationName.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Summary description for TopicBuilderBase.
    /// </summary>
    public class TopicBuilderBase
    {
        private const string kMainTopicListFile = "TP_1040TOPICLIST.xml";

        /*--------------------------------------------------------------------------*/
        public string MainTopicListFile
        {
            // Plain string concatenation, so the file lies inside the folder only if
            // EasyStepScriptPath ends with a directory separator.
            get { return Outline.EasyStepScriptPathFinder.EasyStepScriptPath + kMainTopicListFile; }
        }

        const string ApplicationNameKey = "Intuit.Dalvevik.WNTA.ApplicationName";
        private string myApplicationName;

        /*--------------------------------------------------------------------------*/
        public string ApplicationName
        {
            get
            {
                // Cached per instance once a non-null value is read, so later changes to the
                // setting are not seen by this builder.
                if (myApplicationName == null)
                {
                    var configuration = Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration);
                    myApplicationName = configuration.GetString(ApplicationNameKey, "TurboTax");
                }
                return myApplicationName;
            }
        }

        /*--------------------------------------------------------------------------*/
        public TopicListType MakeTopicList(string topicListFile)
        {
            TopicListType currentTopicList = null;

            // The two failures differ. A missing file throws ArgumentException naming the
            // parameter, while a file that exists but cannot be opened or deserialized is logged
            // and yields null, so callers must handle both.
            if (File.Exists(topicListFile))
            {
                try
                {
                    using (TextReader fileReader = new StreamReader(topicListFile))
                    {
                        XmlSerializer topicListSerializer = new XmlSerializer(typeof(TopicListType));
                        currentTopicList = (TopicListType)topicListSerializer.Deserialize(fileReader);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Could not parse topic list: " + topicListFile, e);
                }
            }
            else
            {
                throw new ArgumentException("This topic list " + topicListFile + " does not exist.", "topicListFile");
            }

            return currentTopicList;
        }

    }
}
