/*
 * A persistable section that also exposes a settable ContextKey, alongside the inherited
 * serialize, deserialize and dirty members.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
    using Intuit.Dalvevik.Wte.Kernel.Persistence;

    public interface ITpePersistableSection : IPersistableSection
    {
        ContextKey Key { get; set; }
    }
}
