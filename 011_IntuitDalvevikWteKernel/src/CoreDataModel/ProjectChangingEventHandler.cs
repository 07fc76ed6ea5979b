/*
 * Non-generic project-change event delegate; the attribute silences the analysis rule preferring
 * EventHandler<T>.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
   using System.Diagnostics.CodeAnalysis;
   [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances")]
   public delegate void ProjectChangingEventHandler(object sender, ProjectChangingEventArgs args);
}
