using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Singleton that tracks the current interview location and bookmark and answers location and
    /// bookmark requests through the service mediators.
    /// </summary>
    public class NavigationMaster
    {
        /// <summary>
        /// Created lazily by Instance or by Initialize, whichever runs first; the constructor
        /// subscribes to the mediators, so a second instance would handle every request twice.
        /// </summary>
        private static NavigationMaster instance = null;

        private IOutline taxOutline = null;
        private IInterview taxInterview = null;
        private BookmarkElement currentBookmarkLocation;

        /// <summary>
        /// Refreshed only when the outline raises ChangedCurrentItem; null until then, and
        /// published as is in interview navigation events.
        /// </summary>
        private ICollection<OutlineItem> currentPath;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="outline">Tax Outline</param>
        /// <param name="interview">TaxInterview</param>
        private NavigationMaster(IOutline outline, IInterview interview)
        {
            // A null outline or interview is replaced with a default, so the property setters
            // below never see null here.
            CurrentOutline = outline != null ? outline : new TaxOutline();
            CurrentInterview = interview != null ? interview : new TaxInterview();

            //register taxInterview
            Intuit.Dalvevik.Map.Factory.Ioc.Register<IInterview>(CurrentInterview);

            //location Mediator
            ServiceMediator.CommandMediator.Subscribe(Navigation.LocationRequest, LocationRequestHandler);
            // Bookmark requests return a cached value, while clear requests arrive as events and
            // only drop the cache.
            ServiceMediator.CommandMediator.Subscribe(Navigation.BookmarkRequest, BookmarkRequestHandler);
            ServiceMediator.EventMediator.Subscribe(Navigation.BookmarkClearRequest, BookmarkClearRequestHandler); 
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static NavigationMaster Instance
        {
            get 
            {
                // Not locked, so two threads reaching this at once could each build an instance
                // and each subscribe to the mediators.
                if (instance == null)
                    instance = new NavigationMaster(null, null); 
                
                return instance;
            }
        }

        /// <summary>
        /// Location Request Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private object LocationRequestHandler(object sender, EventArgs args)
        {
            // Pass along the outline
            return CurrentOutline;
        }

        /// <summary>
        /// Bookmark Clear Request Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void BookmarkClearRequestHandler(object sender, EventArgs args)
        {
            currentBookmarkLocation = null;
        }

        /// <summary>
        /// Bookmark Request Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private object BookmarkRequestHandler(object sender, EventArgs args)
        {            
            // With no cached bookmark, the outline's current bookmark is cached and kept until a
            // clear request or the next navigation replaces it.
            if (currentBookmarkLocation == null)               
                currentBookmarkLocation = CurrentOutline.CurrentBookmark;
            
            // Pass along the bookmark for the current location
            return currentBookmarkLocation;
        }
        
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="outline"></param>
        /// <param name="interview"></param>
        /// <returns></returns>
        internal static NavigationMaster Initialize(IOutline outline, IInterview interview)
        {
            // Initialize after Instance only swaps the outline and interview in place; the
            // mediator subscriptions from the first construction stay.
            if (instance == null)
                instance = new NavigationMaster(outline, interview);
            else
            {
                //update outline and interview objects if necessary
                instance.CurrentInterview = interview;
                // Each assignment runs the setter, which subscribes to the new object; the old
                // object stays subscribed, and a null argument throws in the setter.
                instance.CurrentOutline = outline;

                //register interview so new interview will be found by callers
                Factory.Ioc.Register<IInterview>(interview);
            }

            return instance;
        }

        /// <summary>
        /// CurrentInterview object
        /// </summary>
        public IInterview CurrentInterview
        {
            get
            {
                return taxInterview;
            }
            set
            {
                taxInterview = value;
                // Subscribes on every assignment; assigning the same interview twice makes
                // taxInterview_Navigated run twice for each navigation.
                taxInterview.Navigated += taxInterview_Navigated;
            }
        }

        /// <summary>
        /// Notify EZ step change
        /// </summary>
        /// <param name="args">EZStepChangeEventArgs</param>
        private void NotifyEZStepChange(EZStepChangeEventArgs args)
        {
            if (args == null)
                return;

            // The bookmark type is only written out when BookmarkTypeSpecified is true, which is
            // why both are set.
            BookmarkElement newBookmark = new BookmarkElement {BookmarkTypeSpecified = true, BookmarkType = BookmarkTypeElement.EZStep};
            
            EZStepBookmarkElement topic = new EZStepBookmarkElement
                                       {
                                           IsEnabled = args.BookmarkEnabled,
                                           EntryPointId = args.EntryPointId,
                                           EntryPointMapId = args.TopicId,
                                           FormSetId = args.FormsetId
                                       };
            newBookmark.Item = topic;

            // The EZ step bookmark becomes the cached one, so the next bookmark request returns it
            // instead of the outline's bookmark.
            currentBookmarkLocation = newBookmark;
            NavigatedEventArgs eventArgs = new NavigatedEventArgs(newBookmark);

            //propagate
            ServiceMediator.EventMediator.Publish(
                Navigation.NavigatedNotification, this, eventArgs);
        }

        /// <summary>
        /// Notify location change
        /// </summary>
        private void NotifyLocationChange()
        {
            if (CurrentOutline != null)
            {
                BookmarkElement bookmark = CurrentOutline.CurrentBookmark;
                // The cache is overwritten even with null, so a later bookmark request asks the
                // outline again.
                currentBookmarkLocation = bookmark;

                if (bookmark != null)
                {
                    ServiceMediator.EventMediator.Publish(Navigation.NavigatedNotification, this,
                        new NavigatedEventArgs(bookmark));
                }
            }
        }

        /// <summary>
        /// This handler is executed when a record is navigated to.  
        /// It creates an event args to send to the user interface.
        /// </summary>
        /// <param name="sender">Sender<see cref="System.Object"/></param>
        /// <param name="e">args<see cref="NavigationChangeEventArgs"/></param>
        private void taxInterview_Navigated(Object sender, NavigationChangeEventArgs e)
        {
            // Non-interview navigation is handled only as an EZ step; other argument types are
            // ignored without notifying anyone.
            if (e != null && !e.IsInterview)
            {
                EZStepChangeEventArgs args = e as EZStepChangeEventArgs;
                if (args == null)
                    return;

                // The navigation notification is published before the bookmark is updated and the
                // navigated notification sent.
                ServiceMediator.EventMediator.Publish(Navigation.NavigationNotification, this, new
                                            EZStepNavigationEventArgs(args.TopicId, args.EntryPointId, args.DialogId));

                //also notify interview change
                NotifyEZStepChange(args);

                return;
            }

            //based on interview
            NotifyLocationChange();
            // A null argument still refreshes the bookmark but publishes no navigation
            // notification.
            if (e != null)
            {
                ServiceMediator.EventMediator.Publish(Navigation.NavigationNotification, this, new
                                            InterviewNavigationEventArgs(currentPath, e.Title, e.LiveCommunityTags)
                                            );
            }
        }

        /// <summary>
        /// TEST HOOK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void TestNavigation(Object sender, NavigationChangeEventArgs e)
        {
            taxInterview_Navigated(sender, e);
        }

        /// <summary>
        /// CurrentOutline object
        /// </summary>
        public IOutline CurrentOutline
        {
            get
            {
                return taxOutline;
            }
            set
            {
                taxOutline = value;
                // Subscribes on every assignment, the same as CurrentInterview; a null value
                // throws here after the field is already set.
                taxOutline.ChangedCurrentItem += taxOutline_ChangedCurrentItem;
            }
        }

        /// <summary>
        /// This handler is executed (by Outline) when a record is navigated to.
        /// It creates an event args to send to the user interface.
        /// </summary>
        /// <param name="sender">Sender <see cref="System.Object"/></param>
        /// <param name="e"></param>
        /// <see cref="System.EventArgs"/>
        private void taxOutline_ChangedCurrentItem(Object sender, EventArgs e)
        {
            currentPath = taxOutline.CurrentItemHierarchy;
        }
    }
}
