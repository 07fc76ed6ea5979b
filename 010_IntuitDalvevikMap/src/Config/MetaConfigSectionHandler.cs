/*
 * Section handler that adds nothing to BaseMetaConfigSectionHandler; its behaviour is inherited.
 */
using Intuit.Dalvevik.Map.Base.Config;


namespace Intuit.Dalvevik.Map.Config
{
  public class MetaConfigSectionHandler : BaseMetaConfigSectionHandler
  {
    public MetaConfigSectionHandler()
    {
    }

  }
}
