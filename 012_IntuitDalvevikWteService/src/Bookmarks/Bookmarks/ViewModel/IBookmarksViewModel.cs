/*
 * Declares the two events a bookmarks view model raises when the user asks to add or to edit a
 * bookmark.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.ViewModel
{
    /// <summary>
    /// Bookmarks View Model Interface
    /// </summary>
    public interface IBookmarksViewModel
    {
        event EventHandler<BookmarkAddEventArgs> AddRequested;
        event EventHandler<BookmarkEditEventArgs> EditRequested;
    }
}
