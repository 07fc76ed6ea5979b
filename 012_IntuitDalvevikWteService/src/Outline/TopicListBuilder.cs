using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Summary description for TopicListBuilder.
    /// </summary>
    public class TopicListBuilder : TopicBuilderBase
    {
        /// <summary>
        /// Installs the topic list filter and generates the outline from the main
        /// TopicList, adding state and city topics only for the given form set IDs.
        /// </summary>
        public void LoadTopicList(List<string> formSetIds)
        {
            string mainTopicListFile = MainTopicListFile;
            var easyStepInterop = Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (easyStepInterop != null)
            {
                easyStepInterop.TopicListFilter = new TopicListFilter();
            }

            GenerateOutline(mainTopicListFile, formSetIds);
        }

        /// <summary>
        /// Taking the mainTopicListFile, this generates an Outline.
        /// </summary>
        /// <param name="mainTopicListFile">A string containing the main TopicList file to be loaded</param>
        /// <param name="formSetIds">The IDs of the state and city form sets whose topics are added</param>
        public void GenerateOutline(string mainTopicListFile, List<string> formSetIds)
        {
            TopicListType topicList = MakeTopicList(mainTopicListFile);
            
            if(topicList != null && topicList.Items != null)
            {
                foreach (object topic in topicList.Items)
                {
                    // Nested lists are expanded once for each selected city or state form set.
                    // Other entries are added once with no state or city ID.
                    if (topic is NestedTopicEntry)
                    {
                        var nestedEntry = topic as NestedTopicEntry;
                        if (nestedEntry != null)
                        {
                            var fileName = Outline.EasyStepScriptPathFinder.GetAbsolutePathByMapID(nestedEntry.NestedTopicListID);
                            // If this file failed to parse, TopicList stays null and the nested
                            // entry is skipped.
                            nestedEntry.TopicList = MakeTopicList(fileName);

                            if (nestedEntry.TopicList != null && nestedEntry.TopicList.Items != null)
                                BuildNestedCityOrStateTopicList(nestedEntry, formSetIds);
                        }
                    }
                    else
                    {
                        // Items that are neither nested entries nor TopicListEntry become null
                        // here and are skipped by AddTopicEntry.
                        AddTopicEntry(topic as TopicListEntry, "", "");
                    }
                }
            }
        }

        /// <summary>
        /// Taking the topicEntry and then associating stateId and cityId to the topicEntry
        /// appropriately, we then call BuildTopic in IOutline to start building the actual 
        /// Outline UI from these EasyStepTopicEntry xml entries
        /// </summary>
        /// <param name="topicEntry"></param>
        /// <param name="stateId"></param>
        /// <param name="cityId"></param>
        private void AddTopicEntry(TopicListEntry topicEntry, string stateId, string cityId)
        {
            // The application name placeholder is replaced on the shared entry object, so the same
            // entry is reused across each form set.
            if (topicEntry == null) return;

            topicEntry.ReplaceApplicationName(ApplicationName);
            var iOutline = Map.Factory.Ioc.TryResolve<IOutline>();
            if (iOutline != null)
            {
                iOutline.BuildTopic(topicEntry, stateId, cityId);
            }
        }

        private void BuildNestedCityOrStateTopicList(NestedTopicEntry topic, List<string> formSetIds)
        {
            var taxDataService = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataService != null)
            {
                var context = new EnumerateGroupTemplatesContext(taxDataService.ActiveRuntime.Id);

                // Only city or state templates whose Id appears in formSetIds are kept, ordered by
                // short name so each jurisdiction's topics appear alphabetically. Ids not found
                // among the templates are silently ignored.
                var formSetTemplates = from groupTemplate in taxDataService.EnumerateGroupTemplates(context)
                                    where
                                        (groupTemplate.AgencyScope == GroupTemplate.AgencyScopeType.City || groupTemplate.AgencyScope == GroupTemplate.AgencyScopeType.State) &&
                                        formSetIds.Contains(groupTemplate.Id) 
                                    orderby groupTemplate.ShortName
                                    select groupTemplate;

                // The query is deferred, so Count() runs the enumeration and the foreach below
                // runs it again.
                if (formSetTemplates != null && formSetTemplates.Count() > 0)
                {
                    foreach (var formSetTemplate in formSetTemplates)
                    {
                        foreach (object obj in topic.TopicList.Items)
                        {
                            // A city fills only the city ID and a state fills only the state ID,
                            // so each copy of the topics belongs to exactly one jurisdiction.
                            if (formSetTemplate.AgencyScope == GroupTemplate.AgencyScopeType.City) AddTopicEntry(obj as TopicListEntry, "", formSetTemplate.Id);
                            else AddTopicEntry(obj as TopicListEntry, formSetTemplate.Id, "");
                        }
                    }
                }
            }
        }
    }
}
