/*
 * Keeps the user's bookmarks as one XML-serialized list in the outline's store. Reading
 * deserializes the whole stored text. Adding reads that list, appends one element and writes the
 * whole list back.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.DataAccess
{
    /// <summary>
    /// The user's flagged places, kept with the return through the outline's bookmark store (as XML).
    /// </summary>
    public class BookmarkRepository
    {
        private static readonly XmlSerializer mySerializer = new XmlSerializer(typeof(List<BookmarkElement>));

        public IList<BookmarkElement> Bookmarks
        {
            get
            {
                IOutline outline = Ioc.TryResolve<IOutline>();
                string stored = outline == null ? null : outline.LoadBookmarks();
                // If no outline is resolved or nothing is stored yet, the getter returns a fresh
                // empty list rather than null.
                if (string.IsNullOrEmpty(stored))
                {
                    return new List<BookmarkElement>();
                }

                using (var reader = new StringReader(stored))
                {
                    return (List<BookmarkElement>)mySerializer.Deserialize(reader);
                }
            }
        }

        public bool AddBookmark(BookmarkElement bookmark)
        {
            IOutline outline = Ioc.TryResolve<IOutline>();
            if (outline == null)
            {
                return false;
            }

            // This re-reads the store through Bookmarks, so the new element goes after what is
            // stored now. An equal bookmark is appended again without any check.
            var bookmarks = new List<BookmarkElement>(Bookmarks) { bookmark };
            using (var writer = new StringWriter())
            {
                mySerializer.Serialize(writer, bookmarks);
                return outline.StoreBookmarks(writer.ToString());
            }
        }
    }
}
