/*
 * Holds the configuration key naming the default tax file format.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  public class TaxReturnServiceConst
  {
    public const string DefaultTaxFileFormatKey = "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.FileFormat";
  }
}
