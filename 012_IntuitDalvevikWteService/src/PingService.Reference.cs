#pragma warning disable 1591

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void PingCheckCompletedEventHandler(object sender, PingCheckCompletedEventArgs e);

#pragma warning restore 1591
