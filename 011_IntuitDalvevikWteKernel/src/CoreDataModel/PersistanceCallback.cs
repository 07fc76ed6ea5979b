/*
 * Callback taking a ContextKey and a stream and returning a ContextKey, matching
 * IProjectService.Load.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    using Data;
    using System.IO;

    public delegate ContextKey PersistanceCallback(ContextKey key, Stream inStream);
}
