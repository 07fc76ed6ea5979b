using System;

namespace Intuit.Jalrato.Map.Search
{
    /// <summary>
    /// Interface to build an auto-correct dictionary from documents being indexed and execute queries and updates against it
    /// </summary>
    public interface IDictionary : IDisposable
    {
        /// <summary>
        /// Only suggestions at least this similar to the input word are returned by SuggestText.
        /// </summary>
        float RequiredSimilarity { get; set; }
        ITextExtractionPolicy TextExtractionPolicy { get; set; }
        void CreateNew();
        string SuggestText(string text);
        bool Exist(string word);
        void AddWord(string word);
        void Optimize();
        void Close();
    }
}
