namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Names the return a save works on and the file it is written to.
    /// </summary>
    public class PersistTaxReturnProjectContext : TaxReturnProjectContext
    {
        public PersistTaxReturnProjectContext(TaxReturnProject project, string persistenceName)
            : base(project)
        {
            PersistenceName = persistenceName;
        }

        public string PersistenceName { get; private set; }
    }
}
