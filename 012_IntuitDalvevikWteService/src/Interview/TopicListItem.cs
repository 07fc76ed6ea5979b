using System;
using System.Diagnostics.CodeAnalysis;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Provides a list of categories and activities for FillUp mode
    /// in the desired order. Overrides ToString method to provide 
    /// proper format for the list of topics.
    /// </summary>
    public class TopicListItem
    {
        private OutlineItem myOutline;
        /// <summary>
        /// Set from outside after construction. It defaults to 0 until assigned.
        /// </summary>
        private int myCategoryIndex;
        /// <summary>
        /// Instantiates the desired topic element for the item
        /// </summary>
        /// <param name="item">ActivityOutline or CategoryOutline</param>
        public TopicListItem(OutlineItem item)
        {
            myOutline = item;
        }

        /// <summary>
        /// Gets the topic element for the item
        /// </summary>
        /// <value>The ActivityOutline or CategoryOutline this
        /// topic is based on</value>
        public OutlineItem Outline
        {
            get { return myOutline; }
        }

        /// <summary>
        /// Sets and retrieves the Category index for the topic
        /// (Category index is the position of category in a list of categories)
        /// </summary>
        /// <value>The index</value>
        public int CategoryIndex
        {
           get { return myCategoryIndex; }
           set { myCategoryIndex = value; }
        }

        /// <summary>
        /// Creates formatted string for every item in the Outline
        /// </summary>
        /// <returns>
        /// A string that represents the outline item
        /// </returns>
        public override string ToString()
        {
            string visibleString;
            int pad = 0;

            // Categories get no indent and show their CategoryIndex. Activities show only their
            // description and are indented according to depth.
            if (myOutline.IsCategory)
            {
                if (myOutline.MarkedAsDone)
                {
                    visibleString = string.Format("* {0}. {1}",
                                                  CategoryIndex,
                                                  myOutline.CategoryName);
                }
                else
                {
                    visibleString = string.Format("  {0}. {1}",
                                                  CategoryIndex,
                                                  myOutline.CategoryName);
                }
            }
            else
            {
                // Five spaces per depth level plus five. For example, VisualDepth 2 gives 15
                // leading spaces.
                pad = 5 + myOutline.VisualDepth * 5;
                // The two-character prefix is "* " when done and two spaces otherwise, so done and
                // not-done items stay aligned.
                if (myOutline.MarkedAsDone)
                {
                    visibleString = "* " + myOutline.Description;
                }
                else
                {
                    visibleString = "  " + myOutline.Description;
                }
            }
            // Pads by exactly pad spaces: the target width is pad plus the current length.
            visibleString = visibleString.PadLeft(pad + visibleString.Length);
            return visibleString;
        }
        /// <summary>
        /// Tests if an item is represented by the topic
        /// </summary>
        /// <param name="item">The item to test</param>
        /// <returns>True iff this topic is based on item</returns>
        /// <exception cref="ArgumentNullException">If item=null</exception>
        public bool IsCurrentItem(OutlineItem item)
        {
            if (item == null){throw new ArgumentNullException("item");}
            // Categories never match. Activities match on Index only, not on reference identity.
            return !myOutline.IsCategory && myOutline.Index == item.Index;
        }
    }
}
