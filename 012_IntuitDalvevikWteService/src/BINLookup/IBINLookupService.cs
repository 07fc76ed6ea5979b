using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.BINLookup
{
    /// <summary>
    /// Looks a balance-due card up for the card programs it takes part in (the "BINLookupRequest" interview step).
    /// </summary>
    public interface IBINLookupService
    {
        void Start();
        GenericStepResult BinLookupStep(Dictionary<string, string> kvps);
        bool BinLookup(string numberOrToken, IList<string> programs);
    }
}
