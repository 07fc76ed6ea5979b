/*
 * Declares what an e-signature provider supplies: default extension, download file-name prefix,
 * dashboard, home page and combined-download strings, a check on a given process, a certification
 * document per envelope id, and envelope creation.
 */
using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System;
using System.Diagnostics;

namespace Intuit.DORLEDEX.ProFile.Esignature.Providers;

public interface IESignatureProvider
{
    string GetDefaultExt();

    string GetDownloadFileNamePreFix();

    string GetDashboardHyperLink();

    bool IsActive(Process proc);

    Document GetCertificationDoc(string envelopid);

    /// <summary>
    /// Returns nothing, so the string and bool callbacks are how an implementation reports back to
    /// its caller.
    /// </summary>
    void CreateEnvelop(Action<string> windowMessageCallBack, Action<bool> close, ILanguageService languageService, EnvelopRequest envelopRequestDetails, IESignatureService service, BYOAStatus bYOAStatus);

    string GetCombinedDownload();

    string GetHomePageUrl();
}
