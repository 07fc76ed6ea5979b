/*
 * Adapts the outline supplied by an IOutlineAccessor to IOutline: nearly every member forwards to
 * OutlineAccessor.TaxOutline at call time. The three events of the inner outline are relayed
 * through this object. BuildTopics also loads the topic list with a temporary EasyStepFlow before
 * it relays. Navigation and topic activation catch CalcShutdownException and publish it through
 * EventMediator instead of throwing it. The derived members compute the current topic names from
 * the item hierarchy. RebuildTheTabBar2 keeps the active main topic across a tab bar rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Intuit.Dalvevik.Map;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    public class TaxOutline : IOutline
    {
        #region Attributes

        // this is the default outline accessor.
        // can be overridden with the constructor.
        private IOutlineAccessor myOutlineAccessor = new CoreOutlineAccessor();

        #endregion

        #region Events

        /// <summary>
        /// This event fires right after SetCurrentNodeState() is run in the Outline.For example, 
        /// when OpenNode or HighlightNode functions are executed.
        /// </summary>
        public event EventHandler<EventArgs> ChangedCurrentItem = delegate { };

        /// <summary>
        /// Like ChangedCurrentItem, this event starts with an empty handler, so the relay methods
        /// below can raise it without a null check.
        /// </summary>
        public event EventHandler<BuildTopicsEventArgs> BuildTopics = delegate { };

        public event EventHandler<EntryPointEventArgs> BuildEntryPointMap = delegate { };

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the Core module. Subscribes to the events of the accessor's outline.
        /// </summary>
        /// <param name="accessor">If null, it will use the default CoreOutlineAccessor.</param>
        public TaxOutline(IOutlineAccessor accessor)
        {
            // A null accessor keeps the CoreOutlineAccessor from the field initializer, which has
            // already run when this body starts.
            if (accessor != null) 
            { 
                OutlineAccessor = accessor; 
            }

            // Subscriptions are made once, on the outline the accessor returns now. Assigning
            // OutlineAccessor later does not move them, so the relayed events keep coming from the
            // earlier outline.
            OutlineAccessor.TaxOutline.ChangedCurrentItem += OnChangedCurrentItem;
            OutlineAccessor.TaxOutline.BuildTopics += OnBuildTopics;
            OutlineAccessor.TaxOutline.BuildEntryPointMap += OnBuildEntryPointMap;

        }

      /// <summary>
      /// overloaded constructor with the default outline accessor.
      /// </summary>
      public TaxOutline()
            : this(null)
      {
         ;
      }

        #endregion

        public void AddStateSubTopic(TopicListEntry parentTopic, string parentFsid, TopicListEntry topic, string fsid)
        {
            OutlineAccessor.TaxOutline.AddStateSubTopic(parentTopic, parentFsid, topic, fsid);
        }
       
        #region Private methods

        /// <summary>
        /// Re-raises with this wrapper as sender and a fresh EventArgs, so listeners never see the
        /// inner outline or its arguments.
        /// </summary>
        private void OnChangedCurrentItem(object sender, EventArgs e)
        {
            ChangedCurrentItem(this, new EventArgs());
        }

        private void OnBuildTopics(object sender, BuildTopicsEventArgs e)
        {
            Logger.Instance().Debug("###### Call BuildTopics Event - TopicOutline - OnBuildTopics");
            // TryResolve lets this run without an EasyStep interop. In that case no topic list is
            // loaded here, but the event is still forwarded.
            IEasyStepInterop interop = Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (interop != null)
            {
                EasyStepFlow easyStepFlow = null;
                // A flow is created only when none is set. The local stays null when one already
                // existed, so the cleanup below clears only the flow this method installed.
                if (interop.EasyStepFlow == null)
                {
                    easyStepFlow = new EasyStepFlow();
                    interop.EasyStepFlow = easyStepFlow;
                }
                TopicListBuilder topicListBuilder = new TopicListBuilder();
                // Loading uses the form set ids carried by the event args, and the same args
                // object is then handed on to BuildTopics listeners.
                topicListBuilder.LoadTopicList(e.FormSetIds);
                if (easyStepFlow != null)
                {
                    interop.EasyStepFlow = null;
                }
            }
            BuildTopics(this, e);
        }

        private void OnBuildEntryPointMap(object sender, EntryPointEventArgs e)
        {
            Logger.Instance().Debug("$$$$$$ Call BuildEntryPointMap for " + e.EntryPointFile);
            BuildEntryPointMap(this, e);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Every pass-through member reads TaxOutline from this accessor on each call, so a new
        /// accessor redirects calls but not the event subscriptions made in the constructor.
        /// </summary>
        public IOutlineAccessor OutlineAccessor
        {
            get
            {
                return myOutlineAccessor;
            }
            set
            {
                myOutlineAccessor = value;
            }
        }

        public ICollection<OutlineItem> Categories
        {
            get
            {
                return OutlineAccessor.TaxOutline.Categories;
            }

        }

        public ICollection<OutlineItem> SubCategories
        {
            get
            {
                return OutlineAccessor.TaxOutline.SubCategories;
            }
        }

        public ICollection<OutlineItem> TopicList
        {
            get
            {
                return OutlineAccessor.TaxOutline.TopicList;
            }
        }

        public List<SearchItem> KeywordList
        {
            get
            {
                return OutlineAccessor.TaxOutline.KeywordList;
            }
        }

        public bool CanSearch 
        {
            get
            {
                return OutlineAccessor.TaxOutline.CanSearch;
            }
        }

        public OutlineItem CurrentItem
        {
            get
            {
                return OutlineAccessor.TaxOutline.CurrentItem;
            }
        }

        public string CurrentTopic
        {
            get
            {
                // Takes the CategoryName of the last hierarchy entry, and an empty hierarchy gives
                // an empty string. For a hierarchy [A, B, C], the result is C's CategoryName.
                ICollection<OutlineItem> hierarchyList = OutlineAccessor.TaxOutline.CurrentItemHierarchy;
                string categoryName = "";
                if (hierarchyList.Count > 0)
                {
                   
                    categoryName = hierarchyList.Last().CategoryName;
                }
                return categoryName;
            }
        }

        public string CurrentSubTopic
        {
            get
            {
                ICollection<OutlineItem> hierarchyList = OutlineAccessor.TaxOutline.CurrentItemHierarchy;
                string subCategoryName = "";
                // Needs at least two entries and reads the Description of the second-to-last one.
                // For [A, B, C], Count is 3, so ElementAt(1) gives B; with a single entry the
                // result is empty.
                if (hierarchyList.Count > 1)
                {
                    subCategoryName = hierarchyList.ElementAt(hierarchyList.Count()-2).Description;
                }
                return subCategoryName;
            }
        }
        
        public BookmarkElement CurrentBookmark
         {
   			get
   			{
				return OutlineAccessor.TaxOutline.CurrentBookmark;
   			}
   		}
        
        public OutlineItem CurrentVisibleItem
        {
            get
            {
                return OutlineAccessor.TaxOutline.CurrentVisibleItem;
            }
        }

        #endregion

        #region Methods

        public void GotoItem(OutlineItem item)
        {
   			/*
			   We use this flag to indicate building is in progress.
			*/
	  		if (Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.PainterUtil.BuildingExternalContent)
			{
				// While the painter is building external content, navigation requests are dropped
				// without reaching the outline.
				return;
			}

            // A CalcShutdownException is not rethrown. It is published under the
            // CalcShutdownException event name with this object as sender, so the caller returns
            // normally; the ActivateTopic overloads below do the same.
            try
            {
                OutlineAccessor.TaxOutline.GotoItem(item);
            }
            catch (CalcShutdownException calcShutdownException)
            {
                // Notify calc is shutting down <============================================
                CalcShutdownEventArgs args = new CalcShutdownEventArgs
                {
                    Exception = calcShutdownException
                };
                EventMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModelEvents.CalcShutdownException", this, args);
            }

         }

        public bool GotoBookmark(BookmarkElement bookmark)
        {
            return OutlineAccessor.TaxOutline.GotoBookmark(bookmark);
        }

        public string LoadBookmarks()
        {
            return OutlineAccessor.TaxOutline.LoadBookmarks();
        }

        public bool StoreBookmarks(string bookmarks)
        {
            return OutlineAccessor.TaxOutline.StoreBookmarks(bookmarks);
        }

        public string LoadAttachmentsInfo()
        {
            return OutlineAccessor.TaxOutline.LoadAttachmentsInfo();
        }

        public bool StoreAttachmentsInfo(string attachmentsInfo)
        {
            return OutlineAccessor.TaxOutline.StoreAttachmentsInfo(attachmentsInfo);
        }

        public bool GotoInterviewForAttachment(AttachmentsInfoElement attachmentsInfo)
        {
            return OutlineAccessor.TaxOutline.GotoInterviewForAttachment(attachmentsInfo);
        }

        public void ActivateTopic(string name, bool main)
        {
            try
            {
               OutlineAccessor.TaxOutline.ActivateTopic(name, main);
            }
            catch (CalcShutdownException calcShutdownException)
            {
               // Notify calc is shutting down <============================================
               CalcShutdownEventArgs args = new CalcShutdownEventArgs
               {
                  Exception = calcShutdownException
               };
               EventMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModelEvents.CalcShutdownException", this, args);
            }
        }

        public void ActivateTopic(ICollection<byte> signature, bool main)
        {
            try
            {
               OutlineAccessor.TaxOutline.ActivateTopic(signature, main);
            }
            catch (CalcShutdownException calcShutdownException)
            {
               // Notify calc is shutting down <============================================
               CalcShutdownEventArgs args = new CalcShutdownEventArgs
               {
                  Exception = calcShutdownException
               };
               EventMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModelEvents.CalcShutdownException", this, args);
            }
            
        }

        public ICollection<OutlineItem> CurrentItemHierarchy
        {
            get
            {
                return OutlineAccessor.TaxOutline.CurrentItemHierarchy;
            }
        }

        public void BuildTopic(TopicListEntry topic, string stateId, string cityId)
        {
            OutlineAccessor.TaxOutline.BuildTopic(topic, stateId, cityId);
        }

        public void RefreshOutline()
        {
            OutlineAccessor.TaxOutline.RefreshOutline();
        }

        /// <summary>
        /// Finds the first category whose ActiveState is set. If that category has a CategoryName,
        /// activates it as the main topic and returns the name; otherwise returns null and
        /// activates nothing.
        /// </summary>
        private string RebuildTheTabBarPreStep()
        {
            var catItems = Categories;
            string topic = null;
            // Categories may be null, in which case nothing is activated and null is returned.
            if (!Equals(catItems, null))
            {
                var curTopicItem = catItems.FirstOrDefault(item => item.ActiveState);
                if (curTopicItem != null && !string.IsNullOrEmpty(curTopicItem.CategoryName)) // if available, take first maintopic
                {
                    topic = curTopicItem.CategoryName;
                    Logger.Instance().Info("Activating main topic before tab bar rebuild");
                    ActivateTopic(topic, true); // true for main topic
                }
            }
            return topic;
        }

        public void RebuildTheTabBar()
        {
            // Rebuilds without preserving the active topic; RebuildTheTabBar2 wraps this call with
            // that step.
            OutlineAccessor.TaxOutline.RebuildTheTabBar();
        }

        public void RebuildTheTabBar2()
        {
            // Order matters: the active main topic is captured and activated before the rebuild,
            // then activated again after it. For example, with category X active, X is activated,
            // the bar is rebuilt and X is activated again; with no active category, only the
            // rebuild runs.
            var mainTopic = RebuildTheTabBarPreStep();
            RebuildTheTabBar();
            if (!string.IsNullOrEmpty(mainTopic))
            {
                Logger.Instance().Info("Activating main topic after tab bar rebuild");
                ActivateTopic(mainTopic, true); // true for main topic
            }
        }

        public void AddEntryPointMap(EntryPointMap entryPointMap)
        {
            OutlineAccessor.TaxOutline.AddEntryPointMap(entryPointMap);
        }
        #endregion
    }
}
