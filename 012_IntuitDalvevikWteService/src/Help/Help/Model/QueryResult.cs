using System.Windows.Documents;

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model
{
    /// <summary>
    /// One hit of a help search: the topic, an extract of its text, and the help file it is in.
    /// </summary>
    internal class QueryResult
    {
        public string Topic { get; set; }

        public string Extract { get; set; }

        /// <summary>
        /// The topic's page (".htm") inside the compiled help file.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The compiled help file (".chm") that holds the topic.
        /// </summary>
        public string ChmFile { get; set; }

        /// <summary>
        /// The searched index holds program help.
        /// </summary>
        public string HelpType { get; set; } = Intuit.Dalvevik.Wte.Service.Help.HelpType.ProgramHelp.ToString();

        /// <summary>
        /// The topic's help document, with a link back to the results.
        /// </summary>
        public FlowDocument ResultDocument
        {
            get { return new QueryResultDocument(this).ResultDocument; }
        }
    }
}
