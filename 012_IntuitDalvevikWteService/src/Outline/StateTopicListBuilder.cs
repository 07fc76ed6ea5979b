/*
 * Walks the main topic list, recording in a per-level stack the latest entry seen at each level,
 * and loads the nested list of every nested entry it meets. When a nested entry is a StateTopic,
 * each entry of its list is passed to IOutline.AddStateSubTopic with the state id and a parent
 * taken from the stack. The stack array is instance state shared by GenerateOutline and
 * AddTopicEntry. Nested entries then push themselves with the state id, so deeper entries in the
 * same list attach to them.
 */
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map;


namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Summary description for StateTopicListBuilder.
    /// </summary>
    public class StateTopicListBuilder : TopicBuilderBase
    {
        /// <summary>
        /// Entries are indexed by Level: slot L holds the latest entry seen at level L, and an
        /// entry at level L takes its parent from slot L - 1. Levels 0 to 5 fit, and an entry at
        /// level 6 or more is never stored. The array keeps its contents across GenerateOutline
        /// calls on the same instance.
        /// </summary>
        const int kMaxLevel = 6;
        private TopicListStackEntry [] topicListStack = new TopicListStackEntry[kMaxLevel];

        /*--------------------------------------------------------------------------*/
        public void BuildTopicList(string fsid)
        {
            string mainTopicListFile = MainTopicListFile;
            GenerateOutline(fsid, mainTopicListFile);
        }

        /// <summary>
        /// Loads the mainTopicListFile and, for every nested state topic found in it, loads
        /// the nested topic list and adds its entries to the outline under the given state.
        /// </summary>
        /// <param name="stateId">The FormSetId of the state to be loaded</param>
        /// <param name="mainTopicListFile">A string containing the main TopicList file to be loaded</param>
        public void GenerateOutline(string stateId, string mainTopicListFile)
        {
            TopicListType topicList = MakeTopicList(mainTopicListFile);

            if (topicList != null && topicList.Items != null)
            {
                foreach (object topic in topicList.Items)
                {
                    TopicListEntry entry = topic as TopicListEntry;
                    if (entry != null && entry.Level < kMaxLevel)
                    {
                        // Main-list entries are stored with an empty FormSetId. For example, a
                        // level-2 entry here lands in slot 2 and becomes the parent of a level-3
                        // entry in a later nested list.
                        topicListStack[entry.Level] = new TopicListStackEntry {Entry = entry, FormSetId = ""};
                    }
                    
                    if (topic is NestedTopicEntry)
                    {
                        //nested
                        NestedTopicEntry nestedEntry = topic as NestedTopicEntry;
                        if (nestedEntry != null)
                        {
                            var fileName = Outline.EasyStepScriptPathFinder.GetAbsolutePathByMapID(nestedEntry.NestedTopicListID);
                            // The loaded list is kept on the entry from the main list. Only a
                            // StateTopic is expanded further; other nested entries just carry
                            // their loaded list.
                            nestedEntry.TopicList = MakeTopicList(fileName);

                            var stateTopic = nestedEntry as StateTopic;
                            if (stateTopic != null)
                            {
                                BuildNestedStateTopicList(stateId, stateTopic);
                            }
                        }
                    }
                }
            }
        }

        private void BuildNestedStateTopicList(string stateId, StateTopic stateTopic)
        {
            // Process Nested to State
            foreach (object obj in stateTopic.TopicList.Items)
            {
                AddTopicEntry(obj as TopicListEntry, stateId);
            }
        }

        private void AddTopicEntry(TopicListEntry topicEntry, string stateId)
        {
            if (topicEntry == null) return;

            topicEntry.ReplaceApplicationName(ApplicationName);

            // Requires Level to be at least 1 and an entry already stored in slot Level - 1. A
            // level-0 entry gives index -1, and an unfilled slot is null.
            TopicListStackEntry entry = topicListStack[topicEntry.Level - 1];
            var outline = Map.Factory.Ioc.TryResolve<IOutline>();
            if (outline != null)
            {
                outline.AddStateSubTopic(entry.Entry, entry.FormSetId, topicEntry, stateId);
            }

            if (topicEntry.Level < kMaxLevel)
            {
                // Stored with the state id, so a deeper entry later in the same nested list gets
                // this entry as its parent, together with stateId instead of an empty FormSetId.
                topicListStack[topicEntry.Level] = new TopicListStackEntry {Entry = topicEntry, FormSetId = stateId};
            }
        }
    }

    /*--------------------------------------------------------------------------*/
    internal class TopicListStackEntry
    {
        /*--------------------------------------------------------------------------*/
        public string FormSetId
        {
            get;
            set;
        }

        /*--------------------------------------------------------------------------*/
        public TopicListEntry Entry
        {
            get;
            set;
        }
    }
}
