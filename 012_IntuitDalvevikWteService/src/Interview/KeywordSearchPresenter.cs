using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    ///<summary>
    /// Provides keyword search for WTE application
    ///</summary>
    public class KeywordSearchPresenter
    {
        /// <summary>
        /// Falls back to NavigationMaster.Instance.CurrentOutline when the constructor gets null.
        /// That outline is captured once, so later changes to the current outline are not followed.
        /// </summary>
        private IOutline myOutline;
        /// <summary>
        /// Prevents need to retrieve the searchable items every time a key is press in the dialog
        /// </summary>
        private List<SearchItem> myCachedKeywords;

        /// <summary>
        /// Instantiates the keyword search engine with an outline to search
        /// </summary>
        /// <param name="outline">The outline to search; use NavigationMaster.Instance.CurrentOutline if null</param>
        public KeywordSearchPresenter(IOutline outline)
        {
            if (outline != null)
            {
                this.myOutline = outline;
            }
            else
            {
                this.myOutline = NavigationMaster.Instance.CurrentOutline;
            }
            myCachedKeywords = new List<SearchItem>();
        }

        ///<summary>
        /// Instantiates the keyword search engine with the current outline
        ///</summary>       
        public KeywordSearchPresenter()
            : this(null)
        {
        }

        /// <summary>
        /// Use to force a reload of the keywords the next time the keyword list is retrieved
        /// </summary>
        public void ClearKeywords()
        {
            if (myCachedKeywords != null)
            {
                myCachedKeywords.Clear();
            }
        }

        /// <summary>
        /// Finds the boundaries for searching in the searchable items
        /// </summary>
        /// <param name="search">The search term</param>
        /// <param name="keywords">The searchable items</param>
        /// <param name="startIndex">The index for the first item in the found boundary</param>
        /// <param name="endIndex">The index for the last item in the found boundary</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static void FindSearchBoundaries(string search, List<SearchItem> keywords, out int startIndex, out int endIndex)
        {
            // An empty search spans the whole list. With no items this gives endIndex -1 and
            // startIndex 0. A non-empty search with no match gives -1 for both.
            if (search.Length == 0)
            {
                startIndex = 0;
                endIndex = keywords.Count - 1;
            }
            else
            {
                // Taking the first and last prefix match as one range assumes the list is sorted
                // by Description, so that matches are contiguous. StartsWith here is
                // culture-sensitive and case-sensitive.
                startIndex = keywords.FindIndex(item => item.Description.StartsWith(search));
                endIndex = keywords.FindLastIndex(item => item.Description.StartsWith(search));
            }
        }

        /// <summary>
        /// Gets the item to display from the searchable item list
        /// </summary>
        /// <param name="search">The search term</param>
        /// <param name="keywords">The searchable items</param>
        /// <returns>The item associated with the search</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static OutlineItem GetSearchItem(string search, List<SearchItem> keywords)
        {
            // Only an exact match on Description is accepted, using culture-sensitive CompareTo. A
            // prefix match returns null, as does an empty search.
            if (search.Length == 0)
            {
                return null;
            }
            int index = keywords.FindIndex(item => item.Description.CompareTo(search) == 0);
            if (index < 0)
            {
                return null;
            }
            return keywords[index].Item;
        }

        /// <summary>
        /// Change focus to relevant item
        /// </summary>
        /// <param name="item">The object the user is interested in</param>
        public void GoToItem(OutlineItem item)
        {
            myOutline.GotoItem(item);
        }

        /// <summary>
        /// Gets the source list used for the auto complete search
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public List<SearchItem> KeywordList
        {
            get
            {
                // An empty cache counts as not loaded. An outline with no keywords is therefore
                // queried again on every access. After assignment the cache is the outline's own
                // list, so ClearKeywords empties that list as well.
                if (myCachedKeywords.Count == 0)
                {
                    myCachedKeywords = myOutline.KeywordList;
                }
                return myCachedKeywords;
            }
        }

        /// <summary>
        /// Returns status if the view model can provide search capability
        /// </summary>
        public bool CanSearch
        {
            get
            {
                return myOutline.CanSearch;
            }
        }

    }
}
