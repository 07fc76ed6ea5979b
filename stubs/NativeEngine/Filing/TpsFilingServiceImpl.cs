// Stand-in for the native engine's filing service: this engine has filed nothing, so no first filing is reported.
namespace Intuit.Dalvevik.Wte.Service.Filing.ManagedFacade
{
    public class AgencyFilingStatus
    {
        public enum AgencyFilingTypes
        {
            Federal,
            State
        }
    }

    public interface IFilingService
    {
        bool HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes agencyType);
    }

    public class TpsFilingServiceImpl : IFilingService
    {
        private static readonly TpsFilingServiceImpl myInstance = new TpsFilingServiceImpl();

        public static IFilingService Instance()
        {
            return myInstance;
        }

        public bool HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes agencyType)
        {
            return false;
        }
    }
}
