using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.DataAccess;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.ViewModel
{
    /// <summary>
    /// A flag being added or edited: the place, its title and the repository it is kept in.
    /// </summary>
    public class BookmarkViewModel : ViewModelBase
    {
        protected readonly BookmarkElement myBookmark;
        protected readonly BookmarkRepository myBookmarkRepository;
        private string myTitle = string.Empty;

        public BookmarkViewModel(BookmarkElement bookmark, BookmarkRepository repository)
        {
            myBookmark = bookmark;
            myBookmarkRepository = repository;
        }

        public string Title
        {
            get { return myTitle; }
            set { myTitle = value ?? string.Empty; OnPropertyChanged("Title"); }
        }
    }

    /// <summary>Asks to add a flag for the place.</summary>
    public class BookmarkAddEventArgs : System.EventArgs
    {
        public BookmarkAddEventArgs(BookmarkElement bookmark)
        {
            Bookmark = bookmark;
        }

        public BookmarkElement Bookmark { get; private set; }
    }

    /// <summary>Asks to edit the flag of the place.</summary>
    public class BookmarkEditEventArgs : System.EventArgs
    {
        public BookmarkEditEventArgs(BookmarkElement bookmark)
        {
            Bookmark = bookmark;
        }

        public BookmarkElement Bookmark { get; private set; }
    }

    /// <summary>
    /// The flags panel's state, shared by every host control.
    /// </summary>
    public class BookmarksHostViewModel : ViewModelBase
    {
        private static readonly BookmarksHostViewModel myInstance = new BookmarksHostViewModel();

        public static BookmarksHostViewModel Instance
        {
            get { return myInstance; }
        }
    }
}
