namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A view containing the Topic Navigation list for the interview process
    /// </summary>
    public interface ITopicNavigationView
    {
        /// <summary>
        /// Set the list of topics to be displayed in the navigation panel.
        /// </summary>
        /// <param name="topics">Collection of topics</param>
        void SetTopics(IList<String> topics);

        /// <summary>
        /// Given a topic, locate it in the displayed list of topics and
        /// emphasize it relative to other topics in the list.
        /// </summary>
        /// <param name="topic">The name of the topic to locate.</param>
        void EmphasizeTopic(String topic);

        /// <summary>
        /// The topic chosen event.
        /// </summary>
        event EventHandler<TopicSelectedEventArgs> TopicChosen;

        /// <summary>
        /// The view loaded event.
        /// </summary>
        event EventHandler<EventArgs> ViewLoaded;
    }
}
