using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Command and event keys of navigation in the interview.
    /// </summary>
    public static class Navigation
    {
        /// <summary>Command: the outline the interview stands in.</summary>
        public const string LocationRequest = "Intuit.Dalvevik.Wte.Service.Navigation.LocationRequest";
        /// <summary>Command: the bookmark of the place the interview stands at.</summary>
        public const string BookmarkRequest = "Intuit.Dalvevik.Wte.Service.Navigation.BookmarkRequest";
        /// <summary>Event: forget the bookmark kept for the current place.</summary>
        public const string BookmarkClearRequest = "Intuit.Dalvevik.Wte.Service.Navigation.BookmarkClearRequest";
        /// <summary>Event: a place was reached; carries its bookmark.</summary>
        public const string NavigatedNotification = "Intuit.Dalvevik.Wte.Service.Navigation.NavigatedNotification";
        /// <summary>Event: the interview or an EasyStep step was navigated to.</summary>
        public const string NavigationNotification = "Intuit.Dalvevik.Wte.Service.Navigation.NavigationNotification";
    }

    /// <summary>The engine moved to another EasyStep step.</summary>
    public class EZStepChangeEventArgs : NavigationChangeEventArgs
    {
        public string TopicId { get; set; }
        public string EntryPointId { get; set; }
        public string DialogId { get; set; }
        public string FormsetId { get; set; }
        public bool BookmarkEnabled { get; set; }
    }

    /// <summary>A place was reached.</summary>
    public class NavigatedEventArgs : EventArgs
    {
        public NavigatedEventArgs(BookmarkElement bookmark)
        {
            Bookmark = bookmark;
        }

        public BookmarkElement Bookmark { get; private set; }
    }

    /// <summary>An EasyStep step was navigated to.</summary>
    public class EZStepNavigationEventArgs : NavigationEventArgs
    {
        public override bool accept(INavigationLocationVisitor visitor)
        {
            return visitor.visit(this);
        }

        public EZStepNavigationEventArgs(string topicId, string entryPointId, string dialogTitle)
        {
            TopicId = topicId;
            EntryPointId = entryPointId;
            DialogTitle = dialogTitle;
        }

        public string TopicId { get; private set; }
        public string EntryPointId { get; private set; }
        public string DialogTitle { get; private set; }
    }

    /// <summary>An interview topic was navigated to.</summary>
    public class InterviewNavigationEventArgs : NavigationEventArgs
    {
        public override bool accept(INavigationLocationVisitor visitor)
        {
            return visitor.visit(this);
        }

        public InterviewNavigationEventArgs(ICollection<OutlineItem> pathToCurrentItem, string title, string tags)
        {
            PathToCurrentItem = pathToCurrentItem;
            Title = title;
            Tags = tags;
        }

        public ICollection<OutlineItem> PathToCurrentItem { get; private set; }
        public string Title { get; private set; }
        public string Tags { get; private set; }
    }
}
