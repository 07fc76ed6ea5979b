/*
 * Turns a search string into a WPF FlowDocument of results: the constructor runs the query through
 * QueryService, and BuildDoc lays out a title and one paragraph per result. Each paragraph pairs a
 * numbered hyperlink with a shortened extract. The results array is kept in a field so the click
 * handler can map a link back to its result, build a QueryResultDocument and navigate to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Navigation;

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model
{
    class QueryResultsDocument
    {
        /// <summary>
        /// Maximum number of extract characters kept before the text is cut and "..." is appended.
        /// </summary>
        const int extractLenght = 200;

        FlowDocument queryDoc;
        Frame parentFrame;
        QueryResult[] queryResults;

        public QueryResultsDocument(string queryString)
        {
            QueryService queryService = new QueryService();
            BuildDoc(queryString, queryService.Query(queryString));
        }
        /// <summary>
        /// Returns the document that BuildDoc assigns at the end of construction.
        /// </summary>
        public FlowDocument QueryDocument
        {
            get
            {
                return queryDoc;
            }
        }
        private void BuildDoc(string queryString, QueryResult[] results)
        {
            FlowDocument doc = new FlowDocument();
           
            // save the results for future reference
            queryResults = results;

            // Add the query string as the title
            Paragraph titlePara = new Paragraph();
            titlePara.Inlines.Add(new Run("Search results for: " + queryString));
            doc.Blocks.Add(titlePara);

            // Only a null result set gets the no-results message; an empty array adds nothing,
            // leaving just the title.
            if (results == null)
            {
                Paragraph nrPara = new Paragraph();
                nrPara.Inlines.Add(new Run("No search results found."));
                doc.Blocks.Add(nrPara);
            }
            else
            {
                int count = 0;
                // for each result add a paragraph with the result precedded by an index, description of topic. and a subsequent paragraph with a extract of the info
                foreach (QueryResult result in results)
                {
                    Paragraph resultNumPara = new Paragraph();
                    // The displayed number is one-based while the Tag holds the zero-based index,
                    // so result 1 carries Tag "0".
                    string resultText = (count + 1).ToString() + ". " + result.Topic;
                    Run resultNum = new Run(resultText);
                    Hyperlink hyper = new Hyperlink(resultNum);
                    hyper.Tag = count.ToString(); // store the index of the result in the tag for later use
                    hyper.Click += new RoutedEventHandler(hyper_Click);
                    resultNumPara.Inlines.Add(hyper);
                    resultNumPara.Inlines.Add(new LineBreak());
                    // Everything up to and including the first newline is dropped, so only the
                    // text after the first line is shown.
                    int newline = result.Extract.IndexOf('\n');
                    if (newline != -1)
                    {
                        result.Extract = result.Extract.Remove(0, newline + 1);
                    }
                    // For example, a 250-character extract keeps its first 200 characters and then
                    // gets "..." appended.
                    if (result.Extract.Length > extractLenght)
                    {
                        result.Extract = result.Extract.Remove(extractLenght);
                        result.Extract += "...";
                    }
                    resultNumPara.Inlines.Add(new Run(result.Extract));
                    doc.Blocks.Add(resultNumPara);
                    count++;
                }
            }
            queryDoc = doc;
        }
        private void hyper_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink origin = sender as Hyperlink;
            // Turns the Tag string back into the array index stored in BuildDoc.
            int index = Convert.ToInt16(origin.Tag);
            QueryResultDocument result = new QueryResultDocument(queryResults[index]);
            NavigationService navigation = NavigationService.GetNavigationService(origin);
            // If the hyperlink has no navigation host, no navigation happens, but the click is
            // still marked handled.
            if (navigation != null)
            {
                navigation.Navigate(result.ResultDocument);
            }
            e.Handled = true;
        }
    }
}
