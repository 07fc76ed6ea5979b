/*
 * Declares how the tax outline (main topics, topics, keywords and the current item) is read and
 * steered, and the arguments of two of its events. Callers read those collections, move by item,
 * bookmark or attachment, activate or build topics, and add entry point maps. The three events
 * tell listeners that the current item changed, or ask them to build topic lists or read an entry
 * point file. Both argument classes set their values only in the constructor.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// The tax outline: main topics, topics, keywords and the item the interview stands at.
    /// </summary>
    public interface IOutline
    {
        event EventHandler<EventArgs> ChangedCurrentItem;
        /// <summary>
        /// Raised with the ids of the form sets whose topic lists are wanted.
        /// </summary>
        event EventHandler<BuildTopicsEventArgs> BuildTopics;
        event EventHandler<EntryPointEventArgs> BuildEntryPointMap;

        ICollection<OutlineItem> Categories { get; }
        ICollection<OutlineItem> SubCategories { get; }
        ICollection<OutlineItem> TopicList { get; }
        List<SearchItem> KeywordList { get; }
        bool CanSearch { get; }
        OutlineItem CurrentItem { get; }
        OutlineItem CurrentVisibleItem { get; }
        ICollection<OutlineItem> CurrentItemHierarchy { get; }
        string CurrentTopic { get; }
        string CurrentSubTopic { get; }
        BookmarkElement CurrentBookmark { get; }

        void GotoItem(OutlineItem item);
        bool GotoBookmark(BookmarkElement bookmark);
        string LoadBookmarks();
        bool StoreBookmarks(string bookmarks);
        string LoadAttachmentsInfo();
        bool StoreAttachmentsInfo(string attachmentsInfo);
        bool GotoInterviewForAttachment(AttachmentsInfoElement attachmentsInfo);
        void ActivateTopic(string name, bool main);
        /// <summary>
        /// Activates by the engine key an OutlineItem carries in Signature, where the other
        /// overload takes a name.
        /// </summary>
        void ActivateTopic(ICollection<byte> signature, bool main);
        void BuildTopic(TopicListEntry topic, string stateId, string cityId);
        void AddStateSubTopic(TopicListEntry parentTopic, string parentFsid, TopicListEntry topic, string fsid);
        void AddEntryPointMap(EntryPointMap entryPointMap);
        void RefreshOutline();
        void RebuildTheTabBar();
        void RebuildTheTabBar2();
    }

    /// <summary>
    /// Asks for the topic lists of the given form sets to be built.
    /// </summary>
    public class BuildTopicsEventArgs : EventArgs
    {
        public BuildTopicsEventArgs(List<string> formSetIds)
        {
            // A null list becomes an empty one, so handlers can enumerate FormSetIds without a
            // null check; a list that is passed in is kept as it is, not copied.
            FormSetIds = formSetIds ?? new List<string>();
        }

        public List<string> FormSetIds { get; private set; }
    }

    /// <summary>
    /// Names an entry point file to be read.
    /// </summary>
    public class EntryPointEventArgs : EventArgs
    {
        public EntryPointEventArgs(string entryPointFile)
        {
            EntryPointFile = entryPointFile;
        }

        public string EntryPointFile { get; private set; }
    }
}
