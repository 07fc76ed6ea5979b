using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// The tax data model service registered with the container (the engine's, once the start
  /// has loaded it).
  /// </summary>
  public static class TaxDataModelService
  {
    public static ITaxDataModelService Instance
    {
      get { return Ioc.Resolve<ITaxDataModelService>(); }
    }
  }
}
