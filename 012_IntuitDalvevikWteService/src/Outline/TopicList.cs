using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// A topic list file (TP_*.xml): topics and nested topic lists in outline order.
    /// </summary>
    [XmlRoot("TopicList")]
    public class TopicListType
    {
        [XmlElement("Topic", typeof(TopicListEntry))]
        [XmlElement("NestedTopicList", typeof(NestedTopicEntry))]
        [XmlElement("StateTopicList", typeof(StateTopic))]
        public object[] Items { get; set; }
    }

    /// <summary>
    /// One topic of a topic list.
    /// </summary>
    public class TopicListEntry
    {
        /// <summary>Placeholder in topic text for the product's name.</summary>
        public const string ApplicationNameToken = "%APPNAME%";

        /// <summary>Outline depth, 0 for a main topic.</summary>
        [XmlAttribute("level")]
        public int Level { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        /// <summary>Entry point map and entry point the topic opens.</summary>
        [XmlAttribute("epMapId")]
        public string EntryPointMapId { get; set; }

        [XmlAttribute("epPointId")]
        public string EntryPointId { get; set; }

        /// <summary>Filter function binding that decides whether the topic shows.</summary>
        [XmlAttribute("filter")]
        public string Filter { get; set; }

        [XmlElement("Keyword")]
        public string[] Keywords { get; set; }

        /// <summary>Puts the product's name in place of its placeholder in the topic's texts.</summary>
        public void ReplaceApplicationName(string applicationName)
        {
            Name = Replace(Name, applicationName);
            Description = Replace(Description, applicationName);
            if (Keywords != null)
            {
                for (int i = 0; i < Keywords.Length; i++)
                {
                    Keywords[i] = Replace(Keywords[i], applicationName);
                }
            }
        }

        private static string Replace(string text, string applicationName)
        {
            return text == null ? null : text.Replace(ApplicationNameToken, applicationName ?? string.Empty);
        }
    }

    /// <summary>
    /// A place in a topic list where another topic list file is built in, once per state or city.
    /// </summary>
    public class NestedTopicEntry
    {
        [XmlAttribute("id")]
        public string NestedTopicListID { get; set; }

        /// <summary>The nested list once it is read.</summary>
        [XmlIgnore]
        public TopicListType TopicList { get; set; }
    }

    /// <summary>
    /// A nested topic list that is built in once for each state of the return.
    /// </summary>
    public class StateTopic : NestedTopicEntry
    {
    }
}
