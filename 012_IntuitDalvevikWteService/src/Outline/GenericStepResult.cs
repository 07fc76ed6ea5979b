using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// What a generic step handler hands back to the interview: whether it handled the step,
    /// whether the interview resumes, and where it goes next.
    /// </summary>
    public class GenericStepResult
    {
        public GenericStepResult()
        {
            GenericLocation = new EZStepLocation();
        }

        public bool Handled { get; set; }

        public bool Resume { get; set; }

        public EZStepLocation GenericLocation { get; set; }
    }

    /// <summary>
    /// The generic button and step actions that interview scripts call by name.
    /// </summary>
    public interface IGenericActions
    {
        void AddButtonHandler(string action, Func<int, Dictionary<string, string>, string> handler);
        void RemoveButtonHandler(string action);
        void RemoveAllButtonHandlers();
        string ExecuteButtonAction(string action, int id, Dictionary<string, string> kvps);
        void AddStepHandler(string action, Func<Dictionary<string, string>, GenericStepResult> handler);
        void RemoveStepHandler(string action);
        void RemoveAllStepHandlers();
        GenericStepResult ExecuteStepAction(string action, Dictionary<string, string> keyValues);
    }
}
