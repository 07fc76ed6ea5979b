/*
 * Completion callback for the asynchronous Stop overload, receiving the stopped runtime's key.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

    public delegate void RuntimeStopFinished(ContextKey stopped);
}
