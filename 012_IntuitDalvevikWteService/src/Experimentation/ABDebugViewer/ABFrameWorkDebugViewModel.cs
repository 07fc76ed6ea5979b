using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.ABDebugViewer
{
    /// <summary>
    /// The experiments debug window: the experiments this installation takes part in, with their buckets and payloads.
    /// </summary>
    public class ABFrameWorkDebugViewModel : ViewModelBase
    {
        public ABFrameWorkDebugViewModel()
        {
            IExperimentService service = Ioc.TryResolve<IExperimentService>();
            ExperimentSettings settings = service == null ? null : service.GetExperimentSettings();
            Experiments = settings == null || settings.ExperimentList == null ? new List<ExperimentParams>() : settings.ExperimentList;
        }

        public List<ExperimentParams> Experiments { get; private set; }
    }
}
