/*
 * Holds one settable boolean, isCompleted, with no other behavior.
 */
namespace Intuit.LORVIVIO.Common
{
    public class ShowModalState
    {
        public bool isCompleted { get; set; }
    }
}
