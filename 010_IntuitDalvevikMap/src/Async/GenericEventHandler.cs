/*
 * Delegate types for callbacks with zero, one or two typed arguments.
 */
namespace Intuit.Dalvevik.Map.Async
{
    public delegate void GenericEventHandler();

    public delegate void GenericEventHandler<T>(T t);

    public delegate void GenericEventHandler<T, U>(T t, U u);
}
