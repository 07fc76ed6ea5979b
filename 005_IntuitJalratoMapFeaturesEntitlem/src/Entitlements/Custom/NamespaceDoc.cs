namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom {
  /// <summary>
  /// >>>>  Include your custom feature classes in this namespace <<<<
  /// </summary>
 internal class NamespaceDoc {
    /// <summary>
    /// Empty constructor; the type exists only to carry the namespace note.
    /// </summary>
    public NamespaceDoc() { }
 }
}
