using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System.Collections.ObjectModel;

namespace Intuit.DORLEDEX.ProFile.Esignature.ViewModel
{
    /// <summary>
    /// Backs the dashboard: the provider's drafts and envelopes out for signature, for the return
    /// the host opened it on.
    /// </summary>
    public class DashboardViewModel : ViewModelBase
    {
        private EsigProvider provider;
        private ReturnInfo returnDetails;

        public ObservableCollection<EnvelopDetails> Envelopes { get; } = new ObservableCollection<EnvelopDetails>();

        /// <summary>
        /// Setting the provider loads its envelopes.
        /// </summary>
        public EsigProvider Provider
        {
            get => provider;
            set
            {
                provider = value;
                Envelopes.Clear();
                foreach (var envelop in ESigServiceFactory.CreateEsignatureService(provider).GetDashboard())
                    Envelopes.Add(envelop);
                SetPropertyChanged(nameof(Provider));
            }
        }

        public ReturnInfo ReturnDetails
        {
            get => returnDetails;
            set
            {
                returnDetails = value;
                SetPropertyChanged(nameof(ReturnDetails));
            }
        }
    }
}
