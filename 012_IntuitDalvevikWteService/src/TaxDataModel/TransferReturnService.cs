/*
 * Wraps a core transfer-return implementation obtained from ManagedFacade and forwards each call
 * to it, adding logging and guards on two methods. Callers get the shared object through Instance,
 * which prefers whatever the IoC container already holds and otherwise creates and registers one
 * lazily. TransferReturn turns any exception from the core call into a logged error and a false
 * result. GetFormsetIDFromFile does not call the core until the tax data model service has an
 * active runtime.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Authentication;
using System;
using Ioc = Intuit.Dalvevik.Map.Factory.Ioc;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class TransferReturnService : ITransferReturnService
    {
        /// <summary>
        /// Fallback instance, used only when the container has no ITransferReturnService
        /// registered.
        /// </summary>
        private static ITransferReturnService myInstance;
        private ITransferReturnService myCoreTransferReturnService;

        public static ITransferReturnService Instance
        {
            get
            {
                // Check if we are control by an IoC container
                ITransferReturnService iocInstance = Ioc.TryResolve<ITransferReturnService>();
                if (null != iocInstance)
                {
                    return iocInstance;
                }

                // Registering the new instance means later calls return it from the container
                // branch above.
                if (null == myInstance)
                {
                    myInstance = new TransferReturnService();
                    Ioc.Register<ITransferReturnService>(myInstance);
                }

                return myInstance;
            }
            // Replaces the field and also registers the value in the container, so the container
            // branch can hand it out.
            internal set
            {
                myInstance = value;
                Ioc.Register<ITransferReturnService>(myInstance);
            }
        }

        /// <summary>
        /// The core implementation is fetched once here and reused for every forwarded call.
        /// </summary>
        internal TransferReturnService()
        {
            this.myCoreTransferReturnService = ManagedFacade.TransferReturnServiceImpl.Instance();
        }

        public string GetFederalSourceConversionFormsetId(TaxReturnProjectContext context)
        {
            return this.myCoreTransferReturnService.GetFederalSourceConversionFormsetId(context);
        }

        public bool TransferReturn(TransferTaxReturnProjectContext context)
        {
            // Stays false when the core call throws, so callers see an exception the same way as
            // an ordinary failed transfer.
            bool returnResult = false;

            try
            {
                Logger.Instance().Info("FileIO.TransferReturnService.TransferReturn.End");

                returnResult = this.myCoreTransferReturnService.TransferReturn(context);
                Logger.Instance().Info("FileIO.TransferReturnService.TransferReturn.End");
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
            
            return returnResult;
        }

        public void CompleteCalculations()
        {
            this.myCoreTransferReturnService.CompleteCalculations();
        }

        public string GetFormFieldValue(TaxReturnProjectContext context, string formField)
        {
            return this.myCoreTransferReturnService.GetFormFieldValue(context, formField);
        }

        public bool IsUnnamedTaxFile(TaxReturnProjectContext context)
        {
            return this.myCoreTransferReturnService.IsUnnamedTaxFile(context);
        }

        public string GetFormsetIDFromFile(string fileName, AuthenticationCredentialsData credentials, ITransferHelper transferHelper)
        {
            ITaxDataModelService tdmService = Ioc.TryResolve<ITaxDataModelService>();
            // Empty text is returned when the runtime is not ready yet; in that case the error is
            // logged and the core is not called.
            string formsetId = string.Empty;

            if (tdmService != null && tdmService.ActiveRuntime != null)
            {
                formsetId = myCoreTransferReturnService.GetFormsetIDFromFile(fileName, credentials, transferHelper);
            }
            else
                Logger.Instance().Error("TransferReturnService::GetFormsetIDFromFile ==> BackgroundWorkerQueue is still in the process of creating ActiveRuntime");
            return formsetId;
        }
    }
}
