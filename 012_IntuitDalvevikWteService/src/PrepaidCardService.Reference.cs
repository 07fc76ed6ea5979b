#pragma warning disable 1591

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void PrepaidCardNewCardSetupTransactionCompletedEventHandler(object sender, PrepaidCardNewCardSetupTransactionCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void PrepaidCardVoidSalesTransactionCompletedEventHandler(object sender, PrepaidCardVoidSalesTransactionCompletedEventArgs e);

#pragma warning restore 1591
