/*
 * Pairs a SwitchToNextWindow flag with a NavTrace, SwitchingFrom, as plain data.
 */
namespace Intuit.LORVIVIO.Common
{
    public class InProgressChanged
    {
        public bool SwitchToNextWindow { get; set; }

        public NavTrace SwitchingFrom { get; set; }
    }
}
