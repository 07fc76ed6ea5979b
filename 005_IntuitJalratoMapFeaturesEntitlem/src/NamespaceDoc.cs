using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api
{
   /// <summary>
   /// NamespaceDoc is used to document the namespace.
   /// </summary>
   class NamespaceDoc
   {
   }
}
