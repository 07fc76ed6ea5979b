/*
 * Completion callback for asynchronous runtime creation, receiving the created runtime's key.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

    public delegate void RuntimeCreateFinished(ContextKey created);
}
