using System;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// Kind of place a bookmark points at: an EasyStep step, an interview topic (I), a screen
    /// (S), a topic (T) or a view (V).
    /// </summary>
    public enum BookmarkTypeElement
    {
        EZStep,
        I,
        S,
        T,
        V
    }

    /// <summary>
    /// A place in the return the user can come back to; Item holds the place itself.
    /// </summary>
    public class BookmarkElement
    {
        [XmlAttribute]
        public BookmarkTypeElement BookmarkType { get; set; }

        [XmlIgnore]
        public bool BookmarkTypeSpecified { get; set; }

        [XmlElement("EZStep", typeof(EZStepBookmarkElement))]
        [XmlElement("Interview", typeof(InterviewBookmarkElement))]
        public object Item { get; set; }
    }

    /// <summary>
    /// A bookmarked EasyStep step.
    /// </summary>
    public class EZStepBookmarkElement
    {
        [XmlAttribute]
        public bool IsEnabled { get; set; }

        [XmlAttribute]
        public string EntryPointId { get; set; }

        [XmlAttribute]
        public string EntryPointMapId { get; set; }

        [XmlAttribute]
        public string FormSetId { get; set; }
    }

    /// <summary>
    /// A bookmarked interview topic, by its URL entry.
    /// </summary>
    public class InterviewBookmarkElement
    {
        [XmlAttribute]
        public string AbsoluteInterviewTopicUrlEntry { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as InterviewBookmarkElement;
            return other != null && string.Equals(AbsoluteInterviewTopicUrlEntry, other.AbsoluteInterviewTopicUrlEntry, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (AbsoluteInterviewTopicUrlEntry ?? string.Empty).ToUpperInvariant().GetHashCode();
        }
    }

    /// <summary>
    /// A file the user attached at an interview screen.
    /// </summary>
    public class AttachmentsInfoElement
    {
        public string AttachmentPath { get; set; }

        public InterviewBookmarkElement AttachmentScreenDetails { get; set; }
    }
}
