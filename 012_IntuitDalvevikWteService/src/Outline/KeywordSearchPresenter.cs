/*
 * Wraps an IOutline for keyword search: the keyword list is fetched from the outline once and
 * cached here, and two static helpers locate keywords in a list by description prefix or by exact
 * description. The outline comes from the constructor argument or, when that is null, is resolved
 * from Map.Factory.Ioc. ClearKeywords empties the cache so that the next KeywordList read fetches
 * again, while GoToItem and CanSearch pass straight through to the outline.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    public class KeywordSearchPresenter
    {       
        #region Attributes

        private IOutline myOutline;

        private List<SearchItem> myCachedKeywords;

        #endregion

        #region C'tor
        
        public KeywordSearchPresenter(IOutline outline)
        {
            if (outline != null)
            {
                myOutline = outline;
            }
            else 
            { 
                myOutline = Map.Factory.Ioc.Resolve<IOutline>();
            }
            
            myCachedKeywords = new List<SearchItem>();
        }

        public KeywordSearchPresenter()
            : this(null)
        {
            ;
        }

        #endregion

        #region Methods

        public void ClearKeywords()
        {
            if (myCachedKeywords != null)
            {
                myCachedKeywords.Clear();
            }
        }

        /// <summary>
        /// Gives the first and last indices whose Description starts with search. For an empty
        /// search the whole list is the range, so an empty list yields 0 and -1. When nothing
        /// matches, FindIndex and FindLastIndex both yield -1.
        /// </summary>
        public static void FindSearchBoundaries(string search,
                                                List<SearchItem> keywords,
                                                out int startIndex, out int endIndex)
        {
            if (search.Length == 0)
            {
                startIndex = 0;
                endIndex = keywords.Count - 1;
                return;
            }

            startIndex = keywords.FindIndex(
                delegate(SearchItem item)
                {
                    return item.Description.StartsWith(search);
                });
            endIndex = keywords.FindLastIndex(
                delegate(SearchItem item)
                {
                    return item.Description.StartsWith(search);
                });
        }

        public static OutlineItem GetSearchItem(string search, List<SearchItem> keywords)
        {
            if (search.Length == 0)
            {
                return null;
            }

            // Needs an exact match, meaning CompareTo returns 0. Among duplicate descriptions the
            // first one wins.
            int index = keywords.FindIndex(
                delegate(SearchItem item)
                {
                    return item.Description.CompareTo(search) == 0;
                });
            // If index not found, return null.
            if (index < 0)
            {
                return null;
            }
            
            return keywords[index].Item;
        }

        public void GoToItem(OutlineItem item)
        {
            myOutline.GotoItem(item);
        }

        #endregion
        #region Properties

        public List<SearchItem> KeywordList
        {
            get
            {
                // A count of zero is treated as not loaded, so an empty keyword list from the
                // outline is fetched again on every read.
                if (myCachedKeywords.Count == 0)
                {
                    myCachedKeywords = myOutline.KeywordList;
                }
                return myCachedKeywords;
            }
        }

        public bool CanSearch
        {
            get { return myOutline.CanSearch; }
        }

        #endregion       
    }
}
