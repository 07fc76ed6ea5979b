/*
 * Callback that receives a command's result object, as passed to ICommandMediator.AsyncPublish.
 */
namespace Intuit.Dalvevik.Map.Mediator
{
    public delegate void AsyncCommandResult(object commandResult);
}
