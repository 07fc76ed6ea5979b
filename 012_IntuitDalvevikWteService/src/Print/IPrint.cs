using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
  /// <summary>
  /// The engine's printing: printers, page estimates, and printing, previewing or saving the
  /// chosen forms as PDF.
  /// </summary>
  public interface IPrint
  {
    PrinterList Printers { get; }
    ContainerTemplate ActiveForm { get; }
    IList<ContainerCopyList> FileableDocuments { get; }
    IList<ContainerCopyList> RecordsDocuments { get; }
    IList<ContainerCopyList> RecommendedDocumentsForRecords { get; }
    IList<ContainerCopyList> AllDocumentNodesForRecords { get; }
    IList<ContainerCopyList> AllFormDocuments { get; }
    IList<ContainerCopyList> ActiveFormDocuments { get; }
    void FireOnHelpClick(string helpId);
    PrintSetupContext FireOnSetupClick(PrintSetupContext setupRequest);
    bool FireOnPrintClick(PrintRequestContext requestContext);
    bool FireOnSavePDFClick(PrintRequestContext requestContext);
    void FireOnPreviewClick(PrintRequestContext requestContext);
    void FireOnPrinterSelectChange(string printerName);
    PrintPreviewContext GetPrintPreviewContext(PrintRequestContext requestContext);
  }

  /// <summary>
  /// Shows the print, save and view windows of the return.
  /// </summary>
  public interface IPrintManager
  {
    int PrintReturnFlagCount { get; }
    void PrintEFilePaperwork();
    void SaveEFilePaperwork();
    void View(string pdfName);
    void View(PrintSelections selection, List<string> formsets);
    void ShowPrintWindow(PrintSelections selection, bool isEFile, List<string> formsets);
    void ShowSaveWindow(PrintSelections selection, bool isEFile, List<string> formsets);
    void InterviewPrintControlHandler(int controlId, string value);
  }

  /// <summary>
  /// The engine's PDF output: the return's K-1 packets and a PDF of chosen form copies.
  /// </summary>
  public interface IPdfPrintService
  {
    List<K1PacketEntry> K1Packets { get; }
    void GeneratePdf(string fileName, List<string> formCopyAddresses);
  }

  /// <summary>
  /// One recipient's K-1 packet: the form copies it is printed from.
  /// </summary>
  public class K1PacketEntry
  {
    public string RecipientName { get; set; }
    public List<string> FormCopyAddresses { get; set; }
  }

  /// <summary>
  /// What the print and save windows start with.
  /// </summary>
  public enum PrintSelections
  {
    SelectedForms,
    AllForms
  }

  /// <summary>
  /// The sets of forms a return can be printed as.
  /// </summary>
  public enum PrintBundle
  {
    Unknown,
    OfficialFilingForms,
    RecordsTaxReturn,
    RecordsKeyWorksheets,
    RecordsAllWorksheets,
    SpecificForm,
    SpecificFormWithStatement,
    ActiveForm,
    AllPrintForms,
    AllSaveAsPDFForms,
    TaxReturn
  }

  /// <summary>
  /// The installed printers and the default one.
  /// </summary>
  public class PrinterList
  {
    public PrinterList()
    {
      Names = new List<string>();
    }

    public IList<string> Names { get; set; }
    public string DefaultPrinter { get; set; }
  }

  /// <summary>
  /// One choice in the tree of form sets to print.
  /// </summary>
  public class FormSetNode
  {
    private readonly List<FormSetNode> myChildren = new List<FormSetNode>();

    public FormSetNode(string name)
      : this(name, PrintBundle.Unknown)
    {
    }

    public FormSetNode(string name, PrintBundle setId)
    {
      Description = name;
      SetID = setId;
      CanUserModify = setId == PrintBundle.SpecificForm || setId == PrintBundle.SpecificFormWithStatement;
    }

    public string Description { get; private set; }
    public PrintBundle SetID { get; private set; }
    public bool CanUserModify { get; set; }
    public bool HasMiniWorksheets { get; set; }
    public IList<FormSetNode> Children { get { return myChildren; } }

    public void AddChild(FormSetNode child)
    {
      myChildren.Add(child);
    }

    public override string ToString()
    {
      return Description;
    }
  }

  /// <summary>
  /// The forms to print or save and how.
  /// </summary>
  public class PrintRequestContext
  {
    public PrintRequestContext()
    {
      PrintList = new List<ContainerCopyList>();
      NumCopies = 1;
    }

    public List<ContainerCopyList> PrintList { get; set; }
    public PrintBundle SelectedFormSet { get; set; }
    public int NumCopies { get; set; }
    public bool HasMiniWorksheets { get; set; }
    public string PrinterName { get; set; }
    public string SavePDFFileName { get; set; }
    public bool SavePDFFileView { get; set; }
  }

  /// <summary>
  /// The printer set up in the setup dialog.
  /// </summary>
  public class PrintSetupContext
  {
    public string PrinterName { get; set; }
  }

  /// <summary>
  /// What a preview of a print request comes to.
  /// </summary>
  public class PrintPreviewContext
  {
    public int EstimatedPageCount { get; set; }
    public string PdfFileName { get; set; }
  }

  /// <summary>
  /// Hands the presenter the engine's print service.
  /// </summary>
  public class CorePrintAccessor : IPrintAccessor
  {
    public IPrint PrintSettings
    {
      get { return PrintService.Instance; }
    }
  }
}
