/*
 * Registers under "getefilestatus" a step handler that asks ElectronicFilingStatus for the
 * return's e-file status, then reports the step handled with Resume set so the interview
 * continues. Release removes the handler under the same key, and neither does anything when no
 * IGenericActions resolves.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    /// <summary>
    /// Registers "getefilestatus", which checks the e-file status of the return with the host
    /// (ElectronicFilingStatus.GetEFileStatus) and lets the interview go on.
    /// </summary>
    public class GetEFileStatuStep
    {
        private const string kGetEFileStatus = "getefilestatus";

        public GetEFileStatuStep()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.AddStepHandler(kGetEFileStatus, GetEFileStatusStepHandler);
            }
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.RemoveStepHandler(kGetEFileStatus);
            }
        }

        public GenericStepResult GetEFileStatusStepHandler(Dictionary<string, string> keyValuePairs)
        {
            // All three arguments are passed empty, and nothing from this call reaches the result,
            // so the step resumes whatever the status turns out to be.
            ElectronicFilingStatus.GetEFileStatus(string.Empty, string.Empty, string.Empty);
            return new GenericStepResult { Handled = true, Resume = true };
        }
    }
}
