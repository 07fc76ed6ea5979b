/*
 * Builds a WPF FlowDocument for one search result: it derives a help topic path from the result's
 * .chm and .htm names, loads that document, or a one-line error document if loading throws, and
 * then appends a "Back to Search Results" hyperlink. The constructor does all the work, and
 * ResultDocument returns the built document.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Documents;

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model
{
    internal class QueryResultDocument
    {
        FlowDocument resultDoc;
        public QueryResultDocument(QueryResult result)
        {
            BuildDocument(result);
        }

        public FlowDocument ResultDocument
        {
            get { return resultDoc; }
        }

        private void BuildDocument(QueryResult queryResult)
        {
            // Strips the first ".chm", so "Guide.chm" becomes "Guide"; without ".chm", IndexOf
            // gives -1 and Remove throws, outside the try.
            string sFileName = queryResult.ChmFile.Remove(queryResult.ChmFile.IndexOf(".chm"), 4);
            
            string sHtmFileName = queryResult.FileName.Remove(queryResult.FileName.IndexOf(".htm"), 4);
            // Drops the first three characters of the topic name; this throws if fewer remain.
            sHtmFileName = sHtmFileName.Remove(0, 3);
            string sAbsoluteHelpDirectory = HelpDirectory.GetAbsoluteHelpPath(queryResult.HelpType,sHtmFileName, sFileName);

            try
            {
                resultDoc = HelpModel.LoadFlowDocument(sAbsoluteHelpDirectory);
            }
            catch
            {
                resultDoc = HelpModel.BuildFlowDocument("Error building search results");
            }

            // Runs after either branch, so the back link is added to loaded and error documents
            // alike.
            InsertSearchResults(resultDoc, queryResult);

        }

        private void InsertSearchResults(FlowDocument doc, QueryResult result)
        {
            Paragraph p = new Paragraph();
            Run run = new Run("< Back to Search Results");
            Hyperlink link = new Hyperlink(run);
            link.Click += new RoutedEventHandler(hyper_BackToSearchResults);
            p.Inlines.Add(link);
            doc.Blocks.Add(p);
        }

        private void hyper_BackToSearchResults(object sender, RoutedEventArgs e)
        {

        }
    }
}
