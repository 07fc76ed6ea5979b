namespace Intuit.Jalrato.Map.Search.Lucene {
    using System;
    using global::Lucene.Net.Util;
    using global::Lucene.Net.Store;

    /// <summary> Copied from Ver. 1.9 src/core/org/apache/SF-lucene/search/SuggestWordQueue.java 
    /// Used as Priority Queue of SuggestWords in Lucene Spell Checker.
    /// Changes: renamed SuggestWord fields to have _ 
    /// </summary>
    internal sealed class SuggestWordQueue : PriorityQueue {
        /// <summary>
        /// Holds at most size suggestions.
        /// </summary>
        internal SuggestWordQueue(int size) {
            Initialize(size);
        }
        
        /// <summary>
        /// The lowest-ranked word sits at the top, so it is the one dropped when the queue is full,
        /// and the best suggestions remain.
        /// </summary>
        public sealed override bool LessThan(System.Object a, System.Object b) {
            SuggestWord wa = (SuggestWord) a;
            SuggestWord wb = (SuggestWord) b;
            int val = wa.CompareTo(wb);
            return val < 0;
        } 
    }// SuggestWordQueue

    /// <summary>
    ///   Copied from Ver. 1.9 src/core/org/apache/SF-lucene/search/SuggestWord.java
    /// </summary>
    internal sealed class SuggestWord {
        /// <summary>
        /// Higher ranks better; it is compared before frequency.
        /// </summary>
        public float score;					  // 1. Edit distance
        /// <summary>
        /// Breaks ties in score; the higher frequency ranks better.
        /// </summary>
        public int freq;				      // 2. Frequency in the field.Non-zero denotes input word
        public string string_Renamed;				  // the Suggested word

        /// <summary>
        /// Compares score, then frequency; the word text is never compared, so words equal in both
        /// give 0.
        /// </summary>
        public int CompareTo(SuggestWord a) {
            // first criteria: edit distance
            if (this.score > a.score) {
                return 1;
            }
            if (this.score < a.score) {
                return - 1;
            }
            // second criteria (if first criteria is equal): term frequency,
            if (this.freq > a.freq) {
                return 1;
            }
            if (this.freq < a.freq) {
                return - 1;
            }
            return 0;
        }
    }
}
