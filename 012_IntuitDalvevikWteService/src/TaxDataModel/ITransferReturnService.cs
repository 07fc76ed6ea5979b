using Intuit.Dalvevik.Wte.Service.Authentication;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Carries a prior-year return over into this year's return and reads transfer figures.
  /// </summary>
  public interface ITransferReturnService
  {
    string GetFederalSourceConversionFormsetId(TaxReturnProjectContext context);
    bool TransferReturn(TransferTaxReturnProjectContext context);
    void CompleteCalculations();
    string GetFormFieldValue(TaxReturnProjectContext context, string formField);
    bool IsUnnamedTaxFile(TaxReturnProjectContext context);
    string GetFormsetIDFromFile(string fileName, AuthenticationCredentialsData credentials, ITransferHelper transferHelper);
  }

  /// <summary>
  /// Translates a return file of another format into this year's return.
  /// </summary>
  public interface ITransferHelper
  {
    bool TransferReturn(TransferTaxReturnProjectContext context);
    string GetFormsetIDFromFile(string fileName, AuthenticationCredentialsData credentials);
    string GetTaxMlData(string fileName, byte[] documentIV, byte[] documentKey);
  }

  /// <summary>
  /// Names the return a request works on.
  /// </summary>
  public class TaxReturnProjectContext
  {
    public TaxReturnProjectContext(TaxReturnProject project)
    {
      TaxReturnProject = project;
    }

    public TaxReturnProject TaxReturnProject { get; private set; }
  }

  /// <summary>
  /// The prior-year file to carry over into the return.
  /// </summary>
  public class TransferTaxReturnProjectContext : TaxReturnProjectContext
  {
    public TransferTaxReturnProjectContext(TaxReturnProject project, string fileName)
      : base(project)
    {
      FileName = fileName;
    }

    public string FileName { get; private set; }
  }
}
