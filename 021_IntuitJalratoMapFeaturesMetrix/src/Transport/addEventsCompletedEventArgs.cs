namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class addEventsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal addEventsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public Intuit.Jalrato.Map.Features.Metrix.Transport.addEventsResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Intuit.Jalrato.Map.Features.Metrix.Transport.addEventsResponse)(this.results[0]));
            }
        }
    }
}
