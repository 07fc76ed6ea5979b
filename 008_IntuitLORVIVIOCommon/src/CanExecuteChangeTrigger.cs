/*
 * A two-member choice, CommandManager or OnDemand, for what triggers can-execute changes.
 */
namespace Intuit.LORVIVIO.Common
{
    public enum CanExecuteChangeTrigger
    {
        CommandManager,
        OnDemand
    }
}
