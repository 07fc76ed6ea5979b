/*
 * Lazily obtains the filing service from TpsFilingServiceImpl.Instance() on first read. It
 * registers that service in the Ioc container so other code can resolve IFilingService. The
 * internal setter replaces the service and registers it again.
 */
using Intuit.Dalvevik.Wte.Service.Filing.ManagedFacade;
using Intuit.Dalvevik.Wte.Service.Filing;

namespace Intuit.Dalvevik.Wte.Service.Filing  {
	public static class FilingService{
		private static IFilingService myInstance;
		public  static IFilingService Instance {
			get {
				if (myInstance == null)
				{
					myInstance = GetUnmanagedReference();
					Intuit.Dalvevik.Map.Factory.Ioc.Register<IFilingService>(myInstance);
				}
				return myInstance;
			}
			internal set { myInstance = value; Intuit.Dalvevik.Map.Factory.Ioc.Register<IFilingService>(myInstance); }
		}

		private static IFilingService GetUnmanagedReference(){
			return ManagedFacade.TpsFilingServiceImpl.Instance();
		}
	}
}
