using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Experimentation
{
    /// <summary>
    /// The experiment settings file (JSON): the experiments this user takes part in.
    /// </summary>
    public class ExperimentSettings
    {
        public string ApplicationName { get; set; }

        public string UserId { get; set; }

        public List<ExperimentParams> ExperimentList { get; set; }
    }

    /// <summary>
    /// One experiment of the settings: its name, the user's bucket and the bucket's payload (JSON text).
    /// </summary>
    public class ExperimentParams
    {
        public string Name { get; set; }

        public string Bucket { get; set; }

        public string Payload { get; set; }
    }

    /// <summary>
    /// The events sent for an experiment.
    /// </summary>
    public class ExperimentEvents
    {
        public ExperimentEvent[] events { get; set; }
    }

    public class ExperimentEvent
    {
        public string Name { get; set; }

        public string Payload { get; set; }
    }
}
