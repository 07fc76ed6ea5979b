namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Command key under which the interview hands a generic step of its script to the service
    /// layer (GenericStepEventArgs: the action and its parameters).
    /// </summary>
    public static class GenericStepConst
    {
        public const string GenericStepNotification = "Intuit.Dalvevik.Wte.Service.Interview.GenericStepNotification";
    }
}
