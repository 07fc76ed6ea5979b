/*
 * Static helpers behind the print, save and view commands. Each one resolves the print manager
 * from the container, does nothing when none is registered, and hands it the current form
 * selection. The e-file variants first build the list of formset ids chosen for electronic filing
 * and pass it along with the selected forms. Printing for review also publishes a metrics event
 * that carries those ids.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using IPrintManager = Intuit.Dalvevik.Wte.Service.Print.IPrintManager;

namespace Intuit.Dalvevik.Wte.Service.Printer.EasyStep
{
    public abstract class PrintActions
    {
        /// <summary>
        /// A new list is built on each read and is empty when no e-filing service is registered.
        /// When federal is selected its id comes first, followed by the state ids in
        /// SelectedEFilingList order.
        /// </summary>
        public static List<String> EFileSelectedFormsets
        {
            get
            {
                List<string> res = new List<string>();

                // The null check below treats an unregistered e-filing service as no selection at
                // all.
                IElectronicFilingInterop iMyEFiling = Ioc.TryResolve<IElectronicFilingInterop>();
                if (iMyEFiling != null)
                {
                    if (iMyEFiling.IsFederalSelectedForEF)
                    {
                        // The federal formset id comes from the tax data model service, not from
                        // the e-filing service.
                        var fedformset = Ioc.Resolve<ITaxDataModelService>().FederalFormsetId;
                        res.Add(fedformset);
                    }

                    foreach (StateInfo stateInfo in iMyEFiling.SelectedEFilingList)
                    {
                        res.Add(stateInfo.FormsetId);
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Like every method below, this silently does nothing when the print manager cannot be
        /// resolved.
        /// </summary>
        public static void DoEFilePaperwork()
        {
            IPrintManager printMgr = Ioc.TryResolve<IPrintManager>();
            if (printMgr != null)
            {
                printMgr.PrintEFilePaperwork();
            }
        }

        public static void SaveEFilePaperwork()
        {
            IPrintManager printMgr = Ioc.TryResolve<IPrintManager>();
            if (printMgr != null)
            {
                printMgr.SaveEFilePaperwork();
            }
        }

        public static void ViewEFileSelectedRecords()
        {
            IPrintManager printMgr = Ioc.TryResolve<IPrintManager>();
            if (printMgr != null)
            {
                // Reading the property rebuilds the formset list from the current e-filing
                // selection.
                List<string> selectedFormsets = PrintActions.EFileSelectedFormsets;
                printMgr.View(PrintSelections.SelectedForms, selectedFormsets);
            }
        }

        public static void PrintEFileSelectedRecords()
        {
            IPrintManager printMgr = Ioc.TryResolve<IPrintManager>();
            if (printMgr != null)
            {
                List<string> selectedFormsets = PrintActions.EFileSelectedFormsets;
                printMgr.ShowPrintWindow(PrintSelections.SelectedForms, false, selectedFormsets);

                Dictionary<string, string> bag = new Dictionary<string, string>();
                // For example, federal id F and state ids S1 and S2 give "F,S1,S2".
                bag["FormSetIds"] = string.Join(",", selectedFormsets);
                // Published only after the print window call returns, and only when a print
                // manager exists.
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Map.MetricsAggregatorEventArgs("PrintReturnsForReview", bag));
            }
        }

        public static void PrintRecords()
        {
            IPrintManager printMgr = Ioc.TryResolve<IPrintManager>();
            if (printMgr != null)
            {
                // Passes null where the e-file variant passes the selected formset ids.
                printMgr.ShowPrintWindow(PrintSelections.SelectedForms, false, null);
            }
        }

        public static void SaveRecords()
        {
            IPrintManager printMgr = Ioc.TryResolve<IPrintManager>();
            if (printMgr != null)
            {
                printMgr.ShowSaveWindow(PrintSelections.SelectedForms, false, null);
            }
        }



    }
}
