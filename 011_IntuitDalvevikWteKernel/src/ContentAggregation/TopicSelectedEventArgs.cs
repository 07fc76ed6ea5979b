/*
 * Event data that carries the name of the newly selected topic. The name is fixed by the
 * constructor and exposed read-only.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    public class TopicSelectedEventArgs : EventArgs
    {
        #region private fields
        private string myNewTopic;
        #endregion

        #region public properties
        public string NewTopic
        {
            get { return myNewTopic; }
        }
        #endregion

        #region constructor methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="newTopic">new topic</param>
        public TopicSelectedEventArgs(string newTopic)
            : base()
        {
            // The value is stored unchanged, so null or empty names pass through.
            myNewTopic = newTopic;
        }
        #endregion
    }
}
