namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2004/03/EntitlementGateway", IncludeInSchema=false), System.Runtime.InteropServices.ComVisible( false )]
	public enum ItemChoiceType1 {
    
	    /// <remarks/>
	    CheckOfferingEnablement,
    
	    /// <remarks/>
	    GetEntitlementStatesForLicense,
    
	    /// <remarks/>
	    RebindingRequest,
    
	    /// <remarks/>
	    AddInteractionPropertiesRequest,
    
	    /// <remarks/>
	    ConsolidateLicenses,
    
	    /// <remarks/>
	    UnbindingRequest,
    
	    /// <remarks/>
	    Synchronize,
    
	    /// <remarks/>
	    BindingRequest,
    
	    /// <remarks/>
	    SwizzleLicense,
	}
}
