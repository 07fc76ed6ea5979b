namespace Intuit.Dalvevik.Wte.Service.Analytics.TaxFiling
{
    /// <summary>
    /// Records a return that was e-filed: the filer's age, time spent, filing choice and the form
    /// sets filed (";"-separated, federal first).
    /// </summary>
    public class ElectronicallyFiled : ApplicationMetrics
    {
        public string eFiledAge { get; set; }
        public string ActiveTime { get; set; }
        public string PrepTime { get; set; }
        public string FilingChoice { get; set; }
        public string FormSets { get; set; }
    }
}
