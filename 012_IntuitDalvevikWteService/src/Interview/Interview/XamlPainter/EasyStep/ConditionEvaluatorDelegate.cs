namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep
{
    /**
     * Delegate which will be used to evaluate the condition for 
     * a given operand
     */
    public delegate bool ConditionEvaluatorDelegate(string operand);
}
