using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Lists the form sets a new return can be started from.
  /// </summary>
  public class TaxReturnPresenter
  {
    /// <summary>
    /// The form sets of the engine's runtime; empty while no runtime is loaded.
    /// </summary>
    public IList<GroupTemplate> GroupTemplates
    {
      get
      {
        ITaxDataModelService service = Ioc.TryResolve<ITaxDataModelService>();
        if (service == null || service.ActiveRuntime == null)
        {
          return new List<GroupTemplate>();
        }

        return service.EnumerateGroupTemplates(new EnumerateGroupTemplatesContext(service.ActiveRuntime.Id));
      }
    }
  }
}
