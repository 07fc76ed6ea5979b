#pragma warning disable 1591

namespace Intuit.Jalrato.Map.Features.Metrix.Transport {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void addEventsCompletedEventHandler(object sender, addEventsCompletedEventArgs e);
}
