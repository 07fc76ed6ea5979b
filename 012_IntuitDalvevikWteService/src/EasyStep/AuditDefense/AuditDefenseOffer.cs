namespace Intuit.Dalvevik.Wte.Service.EasyStep.AuditDefense
{
    /// <summary>
    /// Whether audit defense is offered for the return open: it covers the individual (1040)
    /// returns only.
    /// </summary>
    public static class AuditDefenseOffer
    {
        public static string IsSupportedFormSet(string param1, string param2, string param3)
        {
            return EasyStepActions.Is1040(param1, param2, param3);
        }
    }
}
