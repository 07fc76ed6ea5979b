using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
  /// Wraps the FlowDocument to display an RTF file resource, also able to print
  /// Creates a seperate Rich text area for use in the application
  public class RichTextFile : RichTextBox
  {
    /// Specifies the File dependency property, to specify the Data resource to load
    public static DependencyProperty FileProperty = DependencyProperty.Register("File", typeof(string), typeof(RichTextFile), new PropertyMetadata(OnFileChanged));
    /// <summary>
    /// Setting File loads that RTF file into Document through OnFileChanged.
    /// </summary>
    public string File
    {
      get => (string)GetValue(FileProperty);
      set => SetValue(FileProperty, value);
    }

    /// Called if the filename string has been given
    /// Loads the RTF file into the FlowDocument
    private static void OnFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d == null)
      {
        return;
      }

      // See if it was our class that got updated
      if (d is RichTextFile fileControl)
      {
        // Read the RTF file into the RichTextBox
        ReadFile(fileControl.File, fileControl.Document);
      }
    }

    /// Reads an RTF file into the RichTextBox
    private static void ReadFile(string inFilename, FlowDocument inFlowDocument)
    {
      // A missing file, or a null or empty name, leaves the current document unchanged.
      if (System.IO.File.Exists(inFilename))
      {
        // Open the RTF file into the RichTextBox
        var rtbReader = new TextRange(inFlowDocument.ContentStart, inFlowDocument.ContentEnd);
        var fStream = new FileStream(inFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
        // The range spans the whole document, so loaded content replaces everything already in it.
        rtbReader.Load(fStream, DataFormats.Rtf);
        fStream.Close();
      }
    }

    /// Print the given flow document to the print queue, essentially WYSIWYG style
    public void Print(PrintQueue pq)
    {
      try
      {
        // Write the XAML into a memory stream
        MemoryStream documentStream = new MemoryStream();
        // Printing uses a copy round-tripped through XAML, so the padding and pagination set below
        // do not change the displayed Document.
        TextRange range = new TextRange(Document.ContentStart, Document.ContentEnd);
        range.Save(documentStream, DataFormats.Xaml);
        // Rewinds the stream so the load reads from the start.
        documentStream.Position = 0;

        // Load the contents of the memory into a new flow document
        FlowDocument flowDoc = new FlowDocument();
        TextRange directive = new TextRange(flowDoc.ContentStart, flowDoc.ContentEnd);
        directive.Load(documentStream, DataFormats.Xaml);

        // Determine the usable page margins
        PageImageableArea imageableArea = pq.GetPrintCapabilities().PageImageableArea;

        // Acquire the user print ticket to determine page size
        PrintTicket printTicket = pq.UserPrintTicket;

        // Write the document
        var writer = PrintQueue.CreateXpsDocumentWriter(pq);
        if ((writer != null) && (imageableArea != null))
        {
          DocumentPaginator paginator = ((IDocumentPaginatorSource)flowDoc).DocumentPaginator;
          // PageMediaSize is in 1/96-inch units, the same units as WPF layout.
          paginator.PageSize = new Size((double)printTicket.PageMediaSize.Width, (double)printTicket.PageMediaSize.Height);
          // 72 units is a minimum margin of 0.75 inch on every side.
          Thickness pagePad0 = new Thickness(72);
          // Each margin is the larger of the printer's unprintable edge and 72. For example, page
          // width 816, origin 18 and extent 780 leave 18 unprintable, so the right margin is 72.
          flowDoc.PagePadding = new Thickness(System.Math.Max(imageableArea.OriginWidth, pagePad0.Left),
                                              System.Math.Max(imageableArea.OriginHeight, pagePad0.Top),
                                              System.Math.Max(((double)printTicket.PageMediaSize.Width) - (imageableArea.OriginWidth + imageableArea.ExtentWidth), pagePad0.Right),
                                              System.Math.Max(((double)printTicket.PageMediaSize.Height) - (imageableArea.OriginHeight + imageableArea.ExtentHeight), pagePad0.Bottom));
          // Infinite column width gives a single column across the page.
          flowDoc.ColumnWidth = double.PositiveInfinity;
          writer.Write(paginator);
        }
        else
        {
          // None of the handlers below catch this, so it reaches the caller.
          throw new System.InvalidOperationException("PrintDoc() operation produced null reference");
        }
      }
      catch (System.ArgumentOutOfRangeException exp)
      {
        Logger.Instance().Error(exp);
      }
      catch (System.ArgumentException exp)
      {
        Logger.Instance().Error(exp);
      }
      catch (PrintQueueException exp)
      {
        Logger.Instance().Error(exp);
      }
    }
  }
}
