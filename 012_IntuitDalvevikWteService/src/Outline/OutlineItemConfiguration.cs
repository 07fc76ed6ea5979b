namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// What a topic list filter function decides about a topic.
    /// </summary>
    public enum TopicListFilterResults
    {
        DisplayTopic,
        DisplayTopicAndChildren,
        RemoveTopicAndChildren,
        Include,
        Exclude
    }

    /// <summary>
    /// How a topic shown in the outline can be opened.
    /// </summary>
    public enum ExpansionState
    {
        Active,
        Locked
    }

    /// <summary>
    /// The topic that a filter function looks at, and may relabel or lock.
    /// </summary>
    public class OutlineItemConfiguration
    {
        /// <summary>Form set the topic is built for.</summary>
        public string FormSet { get; set; }

        /// <summary>Class (copy) of the form set, for form sets that stand more than once.</summary>
        public string ClassID { get; set; }

        /// <summary>Label of the topic.</summary>
        public string Description { get; set; }

        /// <summary>Filing status of the form set, as the e-file list reports it.</summary>
        public string FilingStatus { get; set; }

        public ExpansionState ExpansionState { get; set; }
    }

    /// <summary>
    /// Runs the filter function that a topic list entry names.
    /// </summary>
    public interface ITopicListFilter
    {
        TopicListFilterResults ExecuteTopicListFunction(string function, string fsID, OutlineItemConfiguration item);
    }
}
