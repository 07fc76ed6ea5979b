using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Exposes the outline's categories and topic activation to the tab bar and re-raises the
    /// outline's current-item change.
    /// </summary>
    public class TabPresenter
    {
        #region Attributes

        private IOutline myOutline;

        #endregion
               

        #region Events

        /// <summary>
        /// This event fires right after SetCurrentNodeState() is run in the Outline.For example, 
        /// when OpenNode or HighlightNode functions are executed.
        /// </summary>
        public event EventHandler<EventArgs> ChangedCurrentItem = delegate { };

        
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the tab presenter.
        /// </summary>
        /// <param name="outline">If null, the outline is resolved from the container.</param>
        public TabPresenter(IOutline outline)
        {
            if (outline != null)
            {
                myOutline = outline;
            }
            else 
            {
                myOutline = Map.Factory.Ioc.Resolve<IOutline>();
            }

            // The handler subscription keeps this presenter alive as long as the outline lives,
            // and it is never removed.
            myOutline.ChangedCurrentItem += outline_ChangedCurrentItem;
        }
      
      /// <summary>
      /// overloaded constructor with the default outline.
      /// </summary>
      public TabPresenter()
            : this(null)
      {
         ;
      }

        #endregion     

        void outline_ChangedCurrentItem(object sender, EventArgs e)
        {
            // The event is initialised with an empty delegate, so it is never null when raised.
            ChangedCurrentItem(sender, e);
        }

        public ICollection<OutlineItem> Categories
        {
            get
            {
                return myOutline.Categories;
            }

        }

        public ICollection<OutlineItem> SubCategories
        {
            get
            {
                return myOutline.SubCategories;
            }
        }

        public void ActivateTopic(string name, bool main)
        {
            myOutline.ActivateTopic(name, main);
        }

    }
}
