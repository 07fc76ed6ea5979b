namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false), System.Runtime.InteropServices.ComVisible( false )]
	public enum ItemsChoiceType2 {
    
	    /// <remarks/>
	    [System.Xml.Serialization.XmlEnumAttribute("##any:")]
	    Item,
    
	    /// <remarks/>
	    SPKIData,
    
	    /// <remarks/>
	    PGPData,
    
	    /// <remarks/>
	    X509Data,
    
	    /// <remarks/>
	    MgmtData,
    
	    /// <remarks/>
	    KeyName,
    
	    /// <remarks/>
	    KeyValue,
    
	    /// <remarks/>
	    RetrievalMethod,
	}
}
