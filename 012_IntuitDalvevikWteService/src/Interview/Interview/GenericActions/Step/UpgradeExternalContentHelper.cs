/*
 * Builds the address for upgrade external content from a configured endpoint, filling its
 * placeholders from an alias and a query string taken from the caller's parameters.
 * GetUpgradeExternalContentUri builds on GetUpgradeExternalContentEndPoint and turns the result
 * into a Uri; both return null for null parameters and log rather than throw when building fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
  public class UpgradeExternalContentHelper
  {
    private const string UPGRADE_EXTERNAL_CONTENT_ENDPOINT = "Endpoint.UpgradeExternalContent";

    public static Endpoint GetUpgradeExternalContentEndPoint(Dictionary<string, string> parameters)
    {
      Endpoint pEndPoint = null;
      if (parameters == null)
      {
        return pEndPoint;
      }

      try
      {
        pEndPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, UPGRADE_EXTERNAL_CONTENT_ENDPOINT);
        // The configured address is a format string whose {0} takes the alias and {1} the query
        // string, with keys matched case-insensitively; for example ".../{0}{1}" with Alias "abc"
        // and params "k=v" becomes ".../abc?k=v", and a missing key leaves its slot empty.
        if (pEndPoint != null && !string.IsNullOrWhiteSpace(pEndPoint.Address))
        {
          //Handling alias, if available
          string alias = string.Empty;
          if (parameters.Any((i) => { return i.Key != null && i.Key.ToLower().Equals("alias"); }))
            alias = parameters.FirstOrDefault((k) => { return k.Key.ToLower().Equals("alias"); }).Value;

          //Handling params/query string, if available
          string strParams = string.Empty;
          if (parameters.Any((i) => { return i.Key != null && i.Key.ToLower().Equals("params"); }))
          {
            strParams = "?" + parameters.FirstOrDefault((k) => { return k.Key.ToLower().Equals("params"); }).Value;
          }
          // If formatting throws, the catch below still returns the endpoint with its unformatted
          // address, since the endpoint was assigned before this call.
          pEndPoint.Address = string.Format(pEndPoint.Address, alias, strParams);
        }
      }
      catch (Exception ex)
      {
        Logger.Instance().Error("UpgradeExternalContentHelper::GetUpgradeExternalContentEndPoint - Could not build endpoint: " +
           ConfigConst.ProductUrlConfiguration + " from config: " + UPGRADE_EXTERNAL_CONTENT_ENDPOINT);
        Logger.Instance().Error(ex);
      }
      return pEndPoint;
    }

    public static Uri GetUpgradeExternalContentUri(Dictionary<string, string> parameters)
    {
      Uri uri = null;
      Endpoint endPoint = null;

      if (parameters == null)
      {
        return uri;
      }

      try
      {
        endPoint = GetUpgradeExternalContentEndPoint(parameters);
        if (endPoint != null && !string.IsNullOrWhiteSpace(endPoint.Address))
        {
          // The Uri constructor throws on an address it cannot parse as an absolute URI; that is
          // caught and logged, and null is returned.
          uri = new Uri(endPoint.Address);
        }
      }
      catch (Exception ex)
      {
        Logger.Instance().Error("UpgradeExternalContentHelper::GetUpgradeExternalContentUri - Bad external content URL:" + (endPoint != null ? endPoint.Address : String.Empty));
        Logger.Instance().Error(ex);
      }
      return uri;
    }
  }
}
