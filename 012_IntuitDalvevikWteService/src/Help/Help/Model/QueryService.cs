/*
 * Runs a full-text search over a help index through a COM search engine and copies each hit into a
 * QueryResult. One engine object is kept in a static field, created and configured on first use
 * through the awInstance property. Each Query call then reopens the help index and runs the query
 * on it, returning null rather than an empty array when nothing matches.
 */
using awApi5Lib;
using Intuit.Dalvevik.Map.Logging;

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model
{
    /// <summary>
    /// Help Query Service Class
    /// </summary>
    class QueryService
    {
        /// <summary>
        /// Static, so every QueryService instance shares one engine object; it stays null until the
        /// first Query call.
        /// </summary>
        private static AnswerWorks answerworks = null;

        /// <summary>
        /// AWInstance
        /// </summary>
        private AnswerWorks awInstance
        {
            get
            {
                if (null == answerworks)
                {
                    InitializeAW();
                }
                
                return answerworks;
            }
        }

        /// <summary>
        /// Initialize AW
        /// </summary>
        private void InitializeAW()
        {
            // This repeats the caller's null check, so a direct call to InitializeAW never
            // replaces an engine that is already configured.
            if (null == answerworks)
            {
                answerworks = new AnswerWorksClass();

                answerworks.ExactMatch = 1; //fixes N* * searches
                answerworks.MinWeight = 80; //does not add default wildcards to queries
                answerworks.MaxNumHit = 50; //maximum number of results
            }
        }

        /// <summary>
        /// Query
        /// </summary>
        /// <param name="searchQuery"></param>
        /// <returns></returns>
        public QueryResult[] Query(string searchQuery)
        {
            AnswerWorks awInstance = this.awInstance;

            // OpenHtmlHelp takes its arguments by ref as an object array; its single element is
            // the absolute index path resolved by HelpDirectory.
            object[] openObjects = new object[1] { HelpDirectory.GetAbsoluteHelpIndexPath("s2009us1040per") };

            IawHtmlHelp awHelp = awInstance.OpenHtmlHelp(ref openObjects) as IawHtmlHelp;
            IawHtmlHelpResults helpResults = awHelp.Query(searchQuery);
            
            int count = helpResults.Count;

            // Stays null when Count is zero, so callers must test for null rather than for an
            // empty array.
            QueryResult[] results = null;
            if (count > 0)
            {
                results = new QueryResult[helpResults.Count];

                // Copies hits by position; with Count 3, items 0, 1 and 2 fill results[0] through
                // results[2].
                for (int i = 0; i < helpResults.Count; i++)
                {
                    IawHtmlHelpResult2 result = helpResults.Item(i) as IawHtmlHelpResult2;
                    results[i] = new QueryResult();
                    results[i].Extract = result.Extract;
                    results[i].Topic = result.HelpTopic;
                    results[i].FileName = result.FlatHtmlFile;
                    results[i].ChmFile = result.ChmFile;
                }
            }

            return results;
        }
    }
}
