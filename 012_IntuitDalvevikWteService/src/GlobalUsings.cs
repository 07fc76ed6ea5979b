// The service layer names the service locator as Factory.Ioc from namespaces outside Intuit.Dalvevik.Map.
global using Factory = Intuit.Dalvevik.Map.Factory;
