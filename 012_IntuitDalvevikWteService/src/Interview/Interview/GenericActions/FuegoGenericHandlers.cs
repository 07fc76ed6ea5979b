/*
 * Creates a FuegoW2ImportStep in the constructor and releases it in Release, so the interview's
 * handler set can build and tear down this step as one member alongside its other handlers.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.FuegoStep;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Network;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions
{
    public class FuegoGenericHandlers
    {
        FuegoW2ImportStep myFuegoW2ImportStep;

        public FuegoGenericHandlers()
        {
            myFuegoW2ImportStep = new FuegoW2ImportStep();
        }

        public void Release()
        {
            myFuegoW2ImportStep.Release();
        }
    }
}
