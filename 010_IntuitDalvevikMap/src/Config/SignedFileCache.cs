using System.Collections.Generic;
using System.Xml;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// Stores a static cache for Module verified to have a valid signature.
    /// </summary>
    public static class SignedFileCache
    {
        /// <summary>
        /// A process-wide map from module ID to a verified document. It has no locking, so writers
        /// must coordinate.
        /// </summary>
        private static Dictionary<string, XmlDocument> myCache = new Dictionary<string, XmlDocument>();

        public static Dictionary<string, XmlDocument> Cache
        {
            get { return myCache; }
            // Replacing the dictionary affects every XmlConfiguration on its next read.
            set { myCache = value; }
        }
    }
}
