using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Web.Services;

namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "MetrixEventManagerBinding", Namespace = "http://eventmanager.example/metrix/eventmanager/")]
    public class MetrixEventManagerService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private System.Threading.SendOrPostCallback addEventsOperationCompleted;

        public MetrixEventManagerService() {
            this.Url = "http://localhost:8080/Metrix/services/MetrixEventManagerSOAP";
        }

        public event addEventsCompletedEventHandler addEventsCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://eventmanager.example/metrix/eventmanager/addEvents", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("addEventsResponse", Namespace = "http://eventmanager.example/metrix/eventmanager/")]
        public addEventsResponse addEvents([System.Xml.Serialization.XmlArrayAttribute("addEvents", Namespace = "http://eventmanager.example/metrix/eventmanager/")]
        [System.Xml.Serialization.XmlArrayItemAttribute("arg0", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        metrixEventSet[] addEvents1) {
            object[] results = this.Invoke("addEvents", new object[] {
                        addEvents1});
            return ((addEventsResponse)(results[0]));
        }

        public System.IAsyncResult BeginaddEvents(metrixEventSet[] addEvents1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("addEvents", new object[] {
                        addEvents1}, callback, asyncState);
        }

        public addEventsResponse EndaddEvents(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((addEventsResponse)(results[0]));
        }

        public void addEventsAsync(metrixEventSet[] addEvents1) {
            this.addEventsAsync(addEvents1, null);
        }

        public void addEventsAsync(metrixEventSet[] addEvents1, object userState) {
            if ((this.addEventsOperationCompleted == null)) {
                this.addEventsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddEventsOperationCompleted);
            }
            this.InvokeAsync("addEvents", new object[] {
                        addEvents1}, this.addEventsOperationCompleted, userState);
        }

        private void OnaddEventsOperationCompleted(object arg) {
            if ((this.addEventsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addEventsCompleted(this, new addEventsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
