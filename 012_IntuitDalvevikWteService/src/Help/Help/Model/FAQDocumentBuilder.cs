/*
 * Builds a WPF FlowDocument that gathers the help FAQ entries for the active tax return into one
 * page. The constructor asks the tax data service, through the command mediator, for the current
 * FAQ items and turns each into a help file path. BuildDocument then loads each file and moves its
 * blocks under a bold title, with a list of hyperlinks at the top that jump to each block. Any
 * exception while building replaces the page with a one-line error document, which is read through
 * FAQDocument like the normal result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model
{
    class FAQDocumentBuilder
    {
        #region Members
        private System.Windows.Documents.FlowDocument faqDocument;
        #endregion

        #region Constructors
        /// <summary>
        /// default constructor.
        /// </summary>
        /// 
        public FAQDocumentBuilder()
        {
            // If nothing answers the published command, the result is not an ITaxDataModelService,
            // or no project is active, the list stays empty and the page holds only its title and
            // an empty link list.
            ITaxDataModelService taxDataService = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance",this,new EventArgs()) as ITaxDataModelService;
            List<string> faqList = new List<string>() ;
            
            if (taxDataService != null && taxDataService.ActiveTaxReturnProject != null)
            {
                TaxReturnProjectContext projectContext = new TaxReturnProjectContext(taxDataService.ActiveTaxReturnProject);
                IList<HelpFaqItem> items = taxDataService.GetCurrentHelpFAQList(projectContext);
                string inputGroup = "application";
                TaxReturnContext taxReturnContext = taxDataService.ActiveTaxReturnContext;
                GroupTemplate testGroup = taxReturnContext.ActiveGroupTemplate;
                if (testGroup != null)
                {
                    // The active group template's Id replaces the "application" fallback used in
                    // the path lookup.
                    inputGroup = testGroup.Id;
                }
                
                foreach (HelpFaqItem helpfaqItem in items)
                {
                    // Item order is kept, so it is also the order of the FAQs on the page.
                    string faqpath = HelpDirectory.GetAbsoluteHelpPath(helpfaqItem.Type, helpfaqItem.ScreenID, inputGroup);
                    faqList.Add(faqpath);
                }
            }
            
            try
            {
                this.BuildDocument(faqList);
            }
            catch
            {
                this.faqDocument = HelpModel.BuildFlowDocument("Error building FAQ's");
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the built flow document.
        /// </summary>
        public FlowDocument FAQDocument
        {
            get { return this.faqDocument; }
        }
        #endregion

        #region Methods
        private void BuildDocument(List<string> faqList)
        {
              
            this.faqDocument = new System.Windows.Documents.FlowDocument();
            System.Windows.Documents.Paragraph titleParagraph = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.Run titleRunBold = new System.Windows.Documents.Run("More About This Screen");
            titleRunBold.FontWeight = FontWeights.Bold; 
            titleParagraph.Inlines.Add(titleRunBold);
            this.faqDocument.Blocks.Add(titleParagraph);
            // Added before any FAQ block so the links appear at the top; it is filled in as blocks
            // are appended below it.
            System.Windows.Documents.Paragraph titleLinksParagraph = new System.Windows.Documents.Paragraph();
            this.faqDocument.Blocks.Add(titleLinksParagraph);
            // Runs across all files so block names stay unique: two blocks from the first file
            // become FAQ0 and FAQ1, and the first block of the second file becomes FAQ2.
            int blockCount = 0;
            foreach (string faqPath in faqList)
            {
                if (faqPath != null)
                {
                    FlowDocument srcDoc = HelpModel.LoadFlowDocument(faqPath);
                    // Copied into a list so the loop does not enumerate srcDoc.Blocks while its
                    // blocks are being added to faqDocument.
                    List<System.Windows.Documents.Block> srcBlocks = new List<System.Windows.Documents.Block>(srcDoc.Blocks);

                    foreach (System.Windows.Documents.Block srcBlock in srcBlocks)
                    {

                        // An element named Title is preferred; otherwise a Section's first block
                        // serves as the title if it is a Paragraph.
                        System.Windows.Documents.Paragraph blockTitle = srcBlock.FindName("Title") as System.Windows.Documents.Paragraph;
                        if (blockTitle == null)
                        {
                            System.Windows.Documents.Section section =  srcBlock as System.Windows.Documents.Section;
                            if(section != null)
                            {
                                blockTitle = section.Blocks.FirstBlock as System.Windows.Documents.Paragraph;
                                
                            }
                        }
                        // The target "#FAQn" matches the Name given to this block below, so link
                        // and block pair up by the same counter value; the text "FAQ n" stays
                        // unless a title Run is found.
                        System.Windows.Documents.Hyperlink srcLink = new System.Windows.Documents.Hyperlink(new System.Windows.Documents.Run("FAQ " + blockCount.ToString()));
                        srcLink.NavigateUri = new Uri("#FAQ" + blockCount.ToString(), UriKind.RelativeOrAbsolute);

                        if (blockTitle != null)
                        {
                            blockTitle.FontFamily = this.faqDocument.FontFamily;
                            blockTitle.FontSize = 16;
                            System.Windows.Documents.Run blockTitleRun = blockTitle.Inlines.FirstInline as System.Windows.Documents.Run;
                            if (blockTitleRun != null)
                            {
                                (srcLink.Inlines.FirstInline as System.Windows.Documents.Run).Text = blockTitleRun.Text;
                            }
                        }
                        
                        titleLinksParagraph.Inlines.Add(srcLink);
                        titleLinksParagraph.Inlines.Add(new System.Windows.Documents.LineBreak());
                        srcBlock.Name = "FAQ" + blockCount.ToString();
                        srcBlock.FontFamily = this.faqDocument.FontFamily;
                        if (blockTitle != null)
                        {
                            // Titled blocks take the title's size of 16; untitled blocks keep
                            // their own size.
                            srcBlock.FontSize = blockTitle.FontSize;
                        }
                        this.faqDocument.Blocks.Add(srcBlock);
                        blockCount++;
                    }
                }
            }
        }
        #endregion
    }
}
