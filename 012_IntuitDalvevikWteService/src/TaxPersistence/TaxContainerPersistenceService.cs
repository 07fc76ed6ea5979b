using System.IO;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// Persistence of the open tax return's container: what is stored with the return beside its data.
    /// </summary>
    public sealed class TaxContainerPersistenceService
    {
        /// <summary>
        /// The return's named attribute that holds the account a password-protected return was saved under.
        /// </summary>
        internal const string IamAccountNameAttribute = "IamAccountName";

        private static readonly TaxContainerPersistenceService instance = new TaxContainerPersistenceService();

        private TaxContainerPersistenceService()
        {
        }

        public static TaxContainerPersistenceService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The account (user id) the open return was saved with a password under; empty when none.
        /// </summary>
        public string GetIamAccountName()
        {
            ITaxDataModelService taxDataModel = Ioc.TryResolve<ITaxDataModelService>();
            return taxDataModel == null ? string.Empty : taxDataModel.NamedValue(FieldAddressType.NamedAttribute, IamAccountNameAttribute);
        }

        /// <summary>
        /// Writes the copy of the open return that goes to the support agents to the context's file, as the
        /// engine gives the document (removing the personal information is the engine's).
        /// </summary>
        public void PersistDiagnosticTaxReturnProject(PersistTaxReturnProjectContext context)
        {
            File.WriteAllText(context.PersistenceName, Ioc.Resolve<ITaxDocument>().GetTaxML());
        }
    }
}
