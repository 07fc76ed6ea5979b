/*
 * Backs a print dialog by gathering printer names, a tree of form set choices, the document lists
 * for the chosen set, a page count estimate and a default PDF save location and name. Almost every
 * query and button action goes through the accessor's PrintSettings object. The selected form set
 * node decides which document list DocumentNodes returns, so it must be set before that property
 * is read. Changes to the selected node and the page estimate raise PropertyChanged under fully
 * qualified string names. Print and preview first check that the request lists at least one
 * document; otherwise they publish an alert command instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
   /// <summary>
   /// Applies to: Print, Print Preview, Print Setup
   ///
   /// Logic and process management of Print
   /// 
   /// 1. Interact with Core to get list of printers
   /// 2. Interact with Core to get list of document nodes
   /// 3. Hook up for OnSetup, OnPreview, OnPrint, OnHelp
   /// </summary>
   public class PrintPresenter : INotifyPropertyChanged, IPrintPresenter
   {
      /// <summary>
      /// All contact with the core print settings goes through this accessor, which can be replaced
      /// by a test double through the second constructor.
      /// </summary>
      IPrintAccessor myPrintAccessor;
      bool myFilterFormSet = false;
      FormSetNode mySelectedFormSetNode = null;
      int myEstimatedPageCount = 0;
      /// <summary>
      /// Default help topic, passed to FireOnHelpClick unless HelpId is reassigned.
      /// </summary>
      string myHelpId = "Scr8661";
      /// <summary>
      /// Filled on the first PrinterInfo read and never refreshed, so printers added afterwards do
      /// not show through PrinterInfo or Printers.
      /// </summary>
      PrinterList myPrinters;
      /// <summary>
      /// Supplied by the caller; CompareWithPrintFormSetFromCore iterates it, so it must be set
      /// before that method runs.
      /// </summary>
      private List<ContainerCopyList> myPrintFormSetFromCore;
      public event PropertyChangedEventHandler PropertyChanged;
      #region PrinterPresenter Implemenatation


      /// <summary>
      /// Uses the real core accessor; the other constructor takes any IPrintAccessor.
      /// </summary>
      public PrintPresenter()
         : this(new CorePrintAccessor())
      {
      }
      /// <summary>
      /// Constructor for use with mock IPrintAccessor implementaion for testing
      /// </summary>
      /// <param name="accessor"></param>
      public PrintPresenter(IPrintAccessor accessor)
      {
         myPrintAccessor = accessor;
      }

      /// <summary>
      /// Whether to filter items in print view based on TDM object IsPrinted property
      /// </summary>
      public bool FilterFormSet
      {
         get
         {
            return myFilterFormSet;
         }
         set
         {
            myFilterFormSet = value;
         }
      }

      public FormSetNode SelectedFormSetNode
      {
         get
         {
            return mySelectedFormSetNode;
         }
         set
         {
            // Equals keeps a reassignment of the same node from raising a notification. When the
            // current node is null, any value, including null again, is stored and announced.
            if (mySelectedFormSetNode == null || !mySelectedFormSetNode.Equals(value))
            {
               mySelectedFormSetNode = value;
               // Listeners must match this exact string, which ends in SelectedFormSet rather than
               // the property's own name.
               NotifyPropertyChanged("Intuit.Dalvevik.Wte.Service.Print.PrintPresenter.SelectedFormSet");
            }
         }
      }

      public int EstimatedOneCopyPageCount
      {
         get
         {
            return myEstimatedPageCount;
         }
         set
         {
            // Only a real change notifies: setting 12 when the estimate is already 12 raises
            // nothing.
            if (value != myEstimatedPageCount)
            {
               myEstimatedPageCount = value;
               NotifyPropertyChanged("Intuit.Dalvevik.Wte.Service.Print.PrintPresenter.EstimatedPageCount");
            }
         }
      }

      public PrinterList PrinterInfo
      {
         get
         {
            if (myPrinters == null)
            {
               myPrinters = myPrintAccessor.PrintSettings.Printers;
            }
            return myPrinters;
         }
      }
      public IList<string> Printers
      {
         get
         {
            // A copy is reversed so the cached list keeps its order; names A, B, C come back as C,
            // B, A in a read-only wrapper.
            List<string> result = PrinterInfo.Names as List<string>;
            result = new List<string>(result);
            result.Reverse();
            return result.AsReadOnly();
         }
      }

      public string DefaultPrinter
      {
         get
         {
            // Unlike PrinterInfo, this reads the live settings on every call rather than the
            // cached list.
            return myPrintAccessor.PrintSettings.Printers.DefaultPrinter;
         }
      }

      /// <summary>
      /// Contains the form document nodes to be displayed in the print UI
      /// </summary>
      public IList<ContainerCopyList> DocumentNodes
      {
         get
         {
            // Maps the selected bundle to one PrintSettings collection; both specific-form bundles
            // share AllFormDocuments. SelectedFormSetNode must not be null here.
            switch (SelectedFormSetNode.SetID)
            {
               case PrintBundle.OfficialFilingForms:
                  {
                     return myPrintAccessor.PrintSettings.FileableDocuments;
                  }
               case PrintBundle.RecordsTaxReturn:
                  {
                     return myPrintAccessor.PrintSettings.RecordsDocuments;
                  }
               case PrintBundle.RecordsKeyWorksheets:
                  {
                     return myPrintAccessor.PrintSettings.RecommendedDocumentsForRecords;
                  }
               case PrintBundle.RecordsAllWorksheets:
                  {
                     return myPrintAccessor.PrintSettings.AllDocumentNodesForRecords;
                  }
               case PrintBundle.SpecificForm:
                  {
                     return myPrintAccessor.PrintSettings.AllFormDocuments;
                  }
               case PrintBundle.SpecificFormWithStatement:
                  {
                     return myPrintAccessor.PrintSettings.AllFormDocuments;
                  }
               case PrintBundle.ActiveForm:
                  {
                     return myPrintAccessor.PrintSettings.ActiveFormDocuments;
                  }
               // Any bundle value not listed falls through to the Unknown case and gets a new
               // empty list.
               default:
               case PrintBundle.Unknown:
                  {
                     return new List<ContainerCopyList>();
                  }
            }
         }
      }

      /// <summary>
      /// Contains the formsets which are collections of groups of form documents to be displayed in the print UI
      /// </summary>
      public IList<FormSetNode> FormSetNodes
      {
         get
         {
            // A new tree is built on every read, with four top-level nodes: official forms, a
            // records group with three children, a specific-forms group with two children, and the
            // active form. The group nodes get no bundle id of their own.
            List<FormSetNode> nodes = new List<FormSetNode>();
            nodes.Add(new FormSetNode("All official forms required for filing", PrintBundle.OfficialFilingForms));

            nodes.Add(new FormSetNode("Forms to review or keep for your records"));
            int lastNodeIndex = nodes.Count-1;
            nodes[lastNodeIndex].AddChild(new FormSetNode("Tax return only", PrintBundle.RecordsTaxReturn));
            nodes[lastNodeIndex].AddChild(new FormSetNode("Tax return, key calculation worksheets", PrintBundle.RecordsKeyWorksheets));
            nodes[lastNodeIndex].AddChild(new FormSetNode("Tax return, all calculation worksheets", PrintBundle.RecordsAllWorksheets));

            nodes.Add(new FormSetNode("Specific forms"));
            lastNodeIndex = nodes.Count - 1;
            nodes[lastNodeIndex].AddChild(new FormSetNode("Form only", PrintBundle.SpecificForm));
            nodes[lastNodeIndex].AddChild(new FormSetNode("Form and supporting statements", PrintBundle.SpecificFormWithStatement));

            // Queried fresh each time, so the tree reflects whichever form is active now.
            nodes.Add(this.ActiveForm);

            return nodes;
         }
      }

      /// <summary>
      /// Returns the active form to be displayed in the form selection
      /// </summary>
      public FormSetNode ActiveForm
      {
         get
         {
            ContainerTemplate activeTemplate = myPrintAccessor.PrintSettings.ActiveForm;
            // With no active template, a placeholder tagged Unknown is returned, so selecting it
            // makes DocumentNodes return an empty list.
            if (activeTemplate != null)
            {
               return new FormSetNode(activeTemplate.ShortName, PrintBundle.ActiveForm);
            }
            else
            {
               return new FormSetNode("No Active Form", PrintBundle.Unknown);
            }
         }
      }

      /// <summary>
      /// The directory where printed documents should be saved.
      /// </summary>
      public string DefaultSaveDir
      {
         get
         {
            // Appends a fixed subfolder name to the user's Personal folder with a literal
            // backslash.
            return System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\TurboTax";
         }
      }

      /// <summary>
      /// The name of the document file to be printed.
      /// </summary>
      public string DefaultSaveName
      {
         get
         {
            string defaultName = "untitled.pdf";
            // The tax data model service is looked up through the command mediator by key; a null
            // reply or a missing project leaves the default name.
            ITaxDataModelService tdm = (ITaxDataModelService)ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", null, null);
            if (tdm != null && tdm.ActiveTaxReturnProject != null)
            {
               TaxReturnProject project = tdm.ActiveTaxReturnProject;
               if (project != null && !string.IsNullOrEmpty(project.PersistenceName))
               {
                  // For example, a persistence name of Return1 gives Return1.pdf.
                  defaultName = project.PersistenceName + ".pdf";
               }
            }
            return defaultName;
         }
      }
      #endregion

      #region INotifyPropertyChanged Members
      /// <summary>
      /// Notify consumers of property changes
      /// </summary>
      /// <param name="info"></param>
      void NotifyPropertyChanged(string info)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(info));
         }
      }
      #endregion

      #region IPrintPresenter Members

      /// <summary>
      /// The HelpId to be displayed in the help footer of the print UI
      /// </summary>
      public string HelpId
      {
         get
         {
            return myHelpId;
         }
         set
         {
            myHelpId = value;
         }
      }

      public void OnHelpClick()
      {
         myPrintAccessor.PrintSettings.FireOnHelpClick(HelpId);
      }

      public PrintSetupContext OnSetupClick(PrintSetupContext setupRequest)
      {
         return myPrintAccessor.PrintSettings.FireOnSetupClick(setupRequest);
      }

      public bool OnPrintClick(PrintRequestContext requestContext)
      {
         // An empty print list prints nothing: it publishes an alert asking the user to select a
         // form and returns false.
         if (requestContext.PrintList.Count > 0)
         {

            if (requestContext.SelectedFormSet == PrintBundle.OfficialFilingForms)
            {
               // Raised before printing starts, so listeners are told whether or not
               // FireOnPrintClick then succeeds.
               ServiceMediator.EventMediator.Publish(PrintPresenterNotifications.PrintOfficialFormsetNotification, this, System.EventArgs.Empty);
            }
            return myPrintAccessor.PrintSettings.FireOnPrintClick(requestContext);
         }
         ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, new Intuit.Dalvevik.Map.UI.AlertEventArgs("Select at least one form to print.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk));
         return false;
      }

      public bool OnSavePDF(PrintRequestContext requestContext)
      {
         return myPrintAccessor.PrintSettings.FireOnSavePDFClick(requestContext);
      }
      public void OnPreviewClick(PrintRequestContext requestContext)
      {
         if (requestContext.PrintList.Count > 0)
         {
            // The progress event goes out before preview generation begins, so the UI can show its
            // message while the PDF is built.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", this, new Intuit.Dalvevik.Map.UI.ProgressEventArgs("printPreview", "Generating PDF..."));
            myPrintAccessor.PrintSettings.FireOnPreviewClick(requestContext);
         }
         else
         {
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, new Intuit.Dalvevik.Map.UI.AlertEventArgs("Select at least one form to print.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk));
         }
      }

      public void OnPrinterSelectChange(string printerName)
      {
         myPrintAccessor.PrintSettings.FireOnPrinterSelectChange(printerName);
      }

      public void UpdatePageCountEstimate(PrintRequestContext context)
      {
         // Builds a whole preview context just to read its count; the setter notifies only if the
         // count differs.
         EstimatedOneCopyPageCount = myPrintAccessor.PrintSettings.GetPrintPreviewContext(context).EstimatedPageCount;
      }

      public PrintPreviewContext GetPreviewInfo(PrintRequestContext context)
      {
         return myPrintAccessor.PrintSettings.GetPrintPreviewContext(context);
      }

      public List<ContainerCopyList> PrintFormSetFromCore
      {
         get
         {
            return myPrintFormSetFromCore;
         }
         set
         {
            myPrintFormSetFromCore = value;
         }
      }

      public bool CompareWithPrintFormSetFromCore(GroupCopy nodeCopy)
      {
         // Returns true on the first list whose Parent equals nodeCopy, and false if none does or
         // the list is empty.
         foreach (ContainerCopyList docList in PrintFormSetFromCore)
         {
            if (docList.Parent.Equals(nodeCopy))
            {
               return true;
            }
         }
         return false;
      }
      #endregion


   }
}
