// Stand-in for the native interview engine's outline (IntuitTaxInterop.Outline), a host that can't be had: keeps the topics built into it and their keywords.
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace IntuitTaxInterop
{
    public class Outline : IOutline
    {
        private static Outline sInstance;
        private readonly List<OutlineItem> myTopics = new List<OutlineItem>();
        private readonly List<SearchItem> myKeywords = new List<SearchItem>();
        private OutlineItem myCurrentItem;
        private string myBookmarks;
        private string myAttachments;

        public static IOutline Instance()
        {
            return sInstance ?? (sInstance = new Outline());
        }

        public event EventHandler<EventArgs> ChangedCurrentItem = delegate { };
        public event EventHandler<BuildTopicsEventArgs> BuildTopics = delegate { };
        public event EventHandler<EntryPointEventArgs> BuildEntryPointMap = delegate { };

        public ICollection<OutlineItem> Categories
        {
            get { return myTopics.Where(item => item.IsCategory).ToList(); }
        }

        public ICollection<OutlineItem> SubCategories
        {
            get { return myTopics.Where(item => !item.IsCategory).ToList(); }
        }

        public ICollection<OutlineItem> TopicList
        {
            get { return myTopics; }
        }

        public List<SearchItem> KeywordList
        {
            get { return myKeywords.OrderBy(item => item.Description, StringComparer.Ordinal).ToList(); }
        }

        public bool CanSearch
        {
            get { return myKeywords.Count > 0; }
        }

        public OutlineItem CurrentItem
        {
            get { return myCurrentItem; }
        }

        public OutlineItem CurrentVisibleItem
        {
            get { return myCurrentItem; }
        }

        public ICollection<OutlineItem> CurrentItemHierarchy
        {
            get
            {
                var hierarchy = new List<OutlineItem>();
                if (myCurrentItem == null)
                {
                    return hierarchy;
                }

                // The item first, then each item above it up to its main topic.
                int depth = myCurrentItem.VisualDepth;
                hierarchy.Add(myCurrentItem);
                for (int i = myTopics.IndexOf(myCurrentItem) - 1; i >= 0 && depth > 0; i--)
                {
                    if (myTopics[i].VisualDepth < depth)
                    {
                        hierarchy.Add(myTopics[i]);
                        depth = myTopics[i].VisualDepth;
                    }
                }

                return hierarchy;
            }
        }

        public string CurrentTopic
        {
            get { return myCurrentItem == null ? string.Empty : myCurrentItem.CategoryName; }
        }

        public string CurrentSubTopic
        {
            get { return myCurrentItem == null ? string.Empty : myCurrentItem.Description; }
        }

        public BookmarkElement CurrentBookmark
        {
            get { return null; }
        }

        public void GotoItem(OutlineItem item)
        {
            myCurrentItem = item;
            ChangedCurrentItem(this, EventArgs.Empty);
        }

        public bool GotoBookmark(BookmarkElement bookmark) { return false; }
        public string LoadBookmarks() { return myBookmarks; }
        public bool StoreBookmarks(string bookmarks) { myBookmarks = bookmarks; return true; }
        public string LoadAttachmentsInfo() { return myAttachments; }
        public bool StoreAttachmentsInfo(string attachmentsInfo) { myAttachments = attachmentsInfo; return true; }
        public bool GotoInterviewForAttachment(AttachmentsInfoElement attachmentsInfo) { return false; }

        public void ActivateTopic(string name, bool main)
        {
            foreach (var item in myTopics.Where(item => item.IsCategory))
            {
                item.ActiveState = item.CategoryName == name;
            }
        }

        public void ActivateTopic(ICollection<byte> signature, bool main) { }

        /// <summary>Adds a topic of a topic list file, and its keywords, to the outline.</summary>
        public void BuildTopic(TopicListEntry topic, string stateId, string cityId)
        {
            string category = topic.Level == 0 || myTopics.Count == 0 ? topic.Description : myTopics.Last(item => item.IsCategory).CategoryName;
            var item = new OutlineItem
            {
                Index = myTopics.Count,
                Description = topic.Description ?? string.Empty,
                CategoryName = category ?? string.Empty,
                Identifier = topic.Name ?? string.Empty,
                IsCategory = topic.Level == 0,
                VisualDepth = topic.Level
            };
            myTopics.Add(item);
            if (topic.Keywords != null)
            {
                myKeywords.AddRange(topic.Keywords.Select(keyword => new SearchItem(keyword, item)));
            }
        }

        public void AddStateSubTopic(TopicListEntry parentTopic, string parentFsid, TopicListEntry topic, string fsid)
        {
            BuildTopic(topic, fsid, string.Empty);
        }

        public void AddEntryPointMap(EntryPointMap entryPointMap) { }
        public void RefreshOutline() { }
        public void RebuildTheTabBar() { }
        public void RebuildTheTabBar2() { }
    }
}
