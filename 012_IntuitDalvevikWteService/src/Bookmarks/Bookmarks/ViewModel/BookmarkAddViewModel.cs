/*
 * View model for the add-flag window: it starts the inherited Title empty, exposes a fixed window
 * title, and offers an OK command that is enabled only once Title has text. Running that command
 * traces a message and passes the bookmark given at construction to the repository's AddBookmark.
 */
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.DataAccess;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.ViewModel
{
    public class BookmarkAddViewModel : BookmarkViewModel
    {
        private static readonly string DefaultBookmarkName = "";

        private RelayCommand myOkCommand;

        private static readonly string myWindowTitle = "Add Flag";

        public BookmarkAddViewModel(BookmarkElement bookmark, BookmarkRepository repository)
            : base(bookmark, repository)
        {
            // Starting from an empty name keeps the OK command disabled until the user types a
            // title.
            Title = DefaultBookmarkName;
        }

        ~BookmarkAddViewModel()
        {
        }

        public string WindowTitle
        {
            get { return myWindowTitle; }
        }

        public ICommand OkCommand
        {
            get 
            {
                if (myOkCommand == null)
                {
                    // The command is created on first read and reused after that. Its can-execute
                    // lambda reads CanExecuteOK on every call, so it follows the current Title.
                    myOkCommand = new RelayCommand(
                        () => { this.ExecuteOK(); },
                        () => { return this.CanExecuteOK; });
                }
                return myOkCommand;
            }
        }

        private bool CanExecuteOK
        {
            get 
            {
                if(Title.Length>0)
                    return true;
                return false;
            }
        }

        private void ExecuteOK()
        {
            System.Diagnostics.Trace.WriteLine("Add Bookmark Execute OK");
            Logger.Instance().Trace("Add Bookmark Execute OK");
            // The bookmark and repository fields come from the base constructor, so the bookmark
            // added is the instance this view model was built with.
            myBookmarkRepository.AddBookmark(myBookmark);
        }
    }
}
