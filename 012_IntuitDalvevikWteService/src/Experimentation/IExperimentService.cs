using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Experimentation
{
    /// <summary>
    /// A/B experiments of this installation: the bucket and payload of each active experiment, and
    /// the events sent for it.
    /// </summary>
    public interface IExperimentService
    {
        void Initialize();

        ExperimentSettings GetExperimentSettings();

        bool IsExperimentActive(string experimentName);

        void SendExperimentEvent(string experimentName, string eventName);

        void SendExperimentEvent(string experimentName, string eventName, Dictionary<string, string> eventPayload);

        string GetBucket(string experimentName);

        string GetPayload(string experimentName);
    }
}
