/*
 * Classifies an exception as a failed secure connection and, only in that case, publishes a
 * warning alert through the command mediator. WarnIfConnectionNotSecure calls
 * IsConnectionNotSecure first and otherwise does nothing. The alert text is the caller's message,
 * a blank line, and then a link written in URLKey/URLValue markup.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Security.Authentication;

namespace Intuit.Dalvevik.Wte.Service.Net
{
  public static class WebError
  {
    public static bool IsConnectionNotSecure(Exception ex)
    {
      bool security = false;
      WebException webex = ex as WebException;
      // A trust failure on the WebException itself is enough. For any other status, or any other
      // exception type, the else branch inspects only the direct inner exception.
      if (webex != null && webex.Status == WebExceptionStatus.TrustFailure)
      {
        security = true;
      }
      else if (ex.InnerException != null)
      {
        AuthenticationException auth = ex.InnerException as AuthenticationException;
        // The test ignores case because the message is lowercased first. An
        // AuthenticationException nested deeper than one level is not examined.
        if (auth != null && auth.Message.ToLower().Contains("certificate is invalid"))
        {
          security = true;
        }
      }
      return security;
    }

    public static void WarnIfConnectionNotSecure(Exception ex, string message)
    {
      if (IsConnectionNotSecure(ex))
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(message);
        sb.AppendLine("");
        sb.AppendLine("");
        // URLKey holds the link caption and URLValue the target, the same tag pair that
        // NotificationViewModel.ExtractMessages splits apart.
        sb.Append("<URLKey>Visit our FAQ</URLKey><URLValue>");
        sb.Append(ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "OnLine.ConnectionNotSecureMessage", "https://support.example/"));
        sb.Append("</URLValue> and follow the directions to establish a secure connection.");
        AlertEventArgs args = new AlertEventArgs(sb.ToString(),
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, args);
      }
    }
  }
}
