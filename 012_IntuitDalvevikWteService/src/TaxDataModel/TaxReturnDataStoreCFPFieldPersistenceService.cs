namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    using System;

    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Net;
    using Intuit.Dalvevik.Wte.Service.Authentication;
    using Intuit.Dalvevik.Wte.Service.Entitlement;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService;

    public class TaxReturnDataStoreCFPFieldPersistenceService
    {
        #region Instance fields
        private static TaxReturnDataStoreCFPFieldPersistenceService _myInstance;
        private string _myEntityKey = string.Empty;
        private DateTime _myEntityVersion = DateTime.UtcNow;
        private string _myIAMUserName = string.Empty;
        #endregion

        #region Constructors
        private TaxReturnDataStoreCFPFieldPersistenceService()
        {
        }
        #endregion  // Constructors

        #region Public Static
        public static TaxReturnDataStoreCFPFieldPersistenceService Instance
        {
            get
            {
                if (_myInstance == null)
                {
                    _myInstance = new TaxReturnDataStoreCFPFieldPersistenceService();
                }

                return _myInstance;
            }
        }
        #endregion // Public Static

        #region Public Instance properties
        public string EntityKey
        {
            get { return _myEntityKey; }
            set { _myEntityKey = value; }
        }

        public DateTime EntityVersion
        {
            get { return _myEntityVersion; }
            set { _myEntityVersion = value; }
        }

        public string IAMUserName
        {
            get { return _myIAMUserName; }
            set { _myIAMUserName = value; }
        }
        #endregion // Public Instance properties

        #region Public methods
        /// <summary>
        /// Call to initialize data store fields to default values
        /// </summary>
        public void Initialize()
        {
            _myEntityKey = string.Empty;
            _myEntityVersion = DateTime.UtcNow;
            _myIAMUserName = string.Empty;
        }

#endregion // Public methods
    }
}
