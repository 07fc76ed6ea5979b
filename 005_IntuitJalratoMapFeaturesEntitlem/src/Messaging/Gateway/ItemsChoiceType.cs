namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2004/03/EntitlementGateway", IncludeInSchema=false), System.Runtime.InteropServices.ComVisible( false )]
	public enum ItemsChoiceType
	{

	    /// <remarks/>
	    IntegerProperty,
    
	    /// <remarks/>
	    StringProperty,
    
	    /// <remarks/>
	    DateTimeProperty,
    
	    /// <remarks/>
	    BooleanProperty,
	}
}
