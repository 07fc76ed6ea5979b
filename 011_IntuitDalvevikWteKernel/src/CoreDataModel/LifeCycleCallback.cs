/*
 * Callback taking a ContextKey and returning a ContextKey, matching the shape of
 * IProjectService.Create.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
   using Data;
   public delegate ContextKey LifeCycleCallback(ContextKey key);
}
