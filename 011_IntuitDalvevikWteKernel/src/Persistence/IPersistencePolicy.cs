/*
 * A named factory that builds a new persistence container from a ContainerContext.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Persistence
{
   using Intuit.Dalvevik.Wte.Kernel.Persistence.Data;
   using System.Xml.Serialization;

   public interface IPersistencePolicy
   {
      IPersistenceContainer CreateNewContainer(ContainerContext context);
      string Name { get; }
   }
}
