/*
 * Holds one settable boolean, IsEnable, with no other behavior.
 */
namespace Intuit.LORVIVIO.Common
{
    public class EnableExitInConnectionWizard
    {        
        public bool IsEnable { get; set; }
    }
}
