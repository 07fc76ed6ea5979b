using Intuit.DORLEDEX.ProFile.Esignature.Model;

namespace Intuit.DORLEDEX.ProFile.Esignature.Interfaces
{
    /// <summary>
    /// What the host calls on the plug-in once it is installed: link or unlink an account, request
    /// signatures, and show the dashboard, first-use prompt and feedback survey.
    /// </summary>
    public interface IEsignatureController
    {
        int GetBYOAConnectionStatus(EsigProvider provider);
        bool ConnectToEsigProvider(EsigProvider provider);
        void ShowDashboard(ReturnInfo returnInfo, EsigProvider provider);
        void RequestSignature(EnvelopRequest envelopRequestDetails, EsigProvider provider);
        bool DisConnectFromEsigProvider(EsigProvider provider);
        void ShowConnectDocuSignStartUp();
        BYOAStatus GetBYOAInfo(EsigProvider provider);
        void CollectFeedback(EsigProvider provider);
        string GetIntegrationLink(EsigProvider provider);
        string GetAccountCreationLink(EsigProvider provider);
        string GetActiveProviders();
    }
}
