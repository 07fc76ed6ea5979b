// Stand-in for the COM help-search engine (awApi5Lib): an index is a folder of HTML help pages, searched word by word.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace awApi5Lib
{
    public interface AnswerWorks
    {
        int ExactMatch { get; set; }

        int MinWeight { get; set; }

        int MaxNumHit { get; set; }

        /// <summary>
        /// Opens the help index named by the first argument (a folder, or a file whose folder is taken).
        /// </summary>
        object OpenHtmlHelp(ref object[] args);
    }

    public interface IawHtmlHelp
    {
        IawHtmlHelpResults Query(string query);
    }

    public interface IawHtmlHelpResults
    {
        int Count { get; }

        object Item(int index);
    }

    public interface IawHtmlHelpResult2
    {
        string Extract { get; }

        string HelpTopic { get; }

        string FlatHtmlFile { get; }

        string ChmFile { get; }
    }

    public class AnswerWorksClass : AnswerWorks
    {
        public int ExactMatch { get; set; }

        public int MinWeight { get; set; }

        public int MaxNumHit { get; set; } = 50;

        public object OpenHtmlHelp(ref object[] args)
        {
            string index = ((string)args[0]).Replace('\\', Path.DirectorySeparatorChar);
            return new HtmlHelp(Directory.Exists(index) ? index : Path.GetDirectoryName(index), MaxNumHit);
        }
    }

    internal class HtmlHelp : IawHtmlHelp
    {
        private static readonly Regex Tags = new Regex("<[^>]*>");
        private static readonly Regex Title = new Regex("<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private readonly string folder;
        private readonly int maxHits;

        public HtmlHelp(string folder, int maxHits)
        {
            this.folder = folder;
            this.maxHits = maxHits;
        }

        /// <summary>
        /// The pages that hold every word of the query (case ignored), in file-name order.
        /// </summary>
        public IawHtmlHelpResults Query(string query)
        {
            string[] words = query.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var hits = new List<object>();
            foreach (string file in Directory.GetFiles(folder, "*.htm*").OrderBy(f => f, StringComparer.Ordinal))
            {
                string html = File.ReadAllText(file);
                string text = Regex.Replace(Tags.Replace(Title.Replace(html, " "), " "), @"\s+", " ").Trim();
                if (words.Length == 0 || hits.Count >= maxHits || !words.All(w => text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    continue;
                }

                Match title = Title.Match(html);
                hits.Add(new HtmlHelpResult
                {
                    HelpTopic = title.Success ? title.Groups[1].Value.Trim() : Path.GetFileNameWithoutExtension(file),
                    Extract = text,
                    FlatHtmlFile = Path.GetFileName(file),
                    ChmFile = Path.GetFileName(folder) + ".chm"
                });
            }

            return new HtmlHelpResults(hits);
        }
    }

    internal class HtmlHelpResults : IawHtmlHelpResults
    {
        private readonly List<object> hits;

        public HtmlHelpResults(List<object> hits)
        {
            this.hits = hits;
        }

        public int Count
        {
            get { return hits.Count; }
        }

        public object Item(int index)
        {
            return hits[index];
        }
    }

    internal class HtmlHelpResult : IawHtmlHelpResult2
    {
        public string Extract { get; set; }

        public string HelpTopic { get; set; }

        public string FlatHtmlFile { get; set; }

        public string ChmFile { get; set; }
    }
}
