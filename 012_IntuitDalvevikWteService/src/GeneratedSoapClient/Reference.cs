namespace GeneratedSoapClient {
    using System.Web.Services;
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ProcessCompletedEventHandler(object sender, ProcessCompletedEventArgs e);
}
