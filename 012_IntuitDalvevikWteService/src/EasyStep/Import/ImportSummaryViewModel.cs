/*
 * Drives the import summary screen. It lists the imported source accounts and their documents, and
 * lets the user finish, add a W-2, add more documents, go back, or remove a source. The
 * parameterless constructor loads the accounts from the import service, fills display fields on
 * each entry, and subscribes to the imported-list event so the list reloads when imports change;
 * Release undoes that subscription. The finish, W-2 and add-more commands write a status string to
 * the import service and a Continue result code to the interview, and the done and add-more paths
 * also publish an improved-metrics event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.Wte.Service.Outline;
using System.Linq;
using Intuit.Dalvevik.Wte.Kernel.Core;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
   /// <summary>
   /// View Model for the import summary.
   /// </summary>
   ///
   public class ImportSummaryViewModel : CommandViewModelBase
   {
      /// <summary>
      /// Bucket for descriptions with no recognizable form type. It is seeded with zero, so it
      /// shows in the summary text even when every type is recognized.
      /// </summary>
      const string UNKNOWN_DOC_TYPE = "UNKNOWN";
      /// <summary>
      /// Status strings passed to SetImportStatus by the done, add-W-2 and add-more-documents
      /// commands, in that order.
      /// </summary>
      const string IMPORT_DONE = "importdone";
      const string IMPORT_W2 = "importw2";
      const string IMPORT_AGAIN = "importagain";
      /// <summary>
      /// Produces numbered institution entries in BuildImportSummary, for example "1 - Example" for
      /// the first account.
      /// </summary>
      const string FI_NAMES_FORMAT = "{0} - {1}";
      /// <summary>
      /// One entry per document type and count, for example "1099INT - 2, ", so the built text ends
      /// with a comma and a space.
      /// </summary>
      const string DOC_TYPE_FORMAT = "{0} - {1}, ";
      /// <summary>
      /// Map and component that the Back command jumps to for a QuickBooks import not started from
      /// the interview.
      /// </summary>
      const string PATH_IMPORT = "easystep\\EP_IMPORT.xml";
      const string IMPORT_START_COMPONENT = "ImportStart";
      const string IMPROVED_METRICS_EVENT = "Intuit.Dalvevik.Map.ImprovedMetricsEvent";

      /// <summary>
      /// Represents the importService class.
      /// </summary>
      private IImportService importService;

      private RelayCommand myImportDoneCommand;

      /// <summary>
      /// Document total summed over all accounts by BuildImportSummary.
      /// </summary>
      private int docsCount;

      private string fiNames = string.Empty;

      /// <summary>
      /// Built by BuildImportSummary and sent as ImportedDocNames in the done metrics event.
      /// </summary>
      private string documentName = string.Empty;

      public ICollection<ImportSourceAccounts> ImportSourceAccountList { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="ImportSummaryViewModel" /> class.
      /// </summary>
      public ImportSummaryViewModel()
      {
         // Loads the list before subscribing, so the first display does not depend on the event
         // firing.
         this.ImportSourceAccountList = GetImportSourceAccounts();

         // Keeps the list current: each ImportedListUpdated event reloads it through
         // UpdateListHandler.
         ServiceMediator.CommandMediator.Subscribe(ServiceEvents.ImportedListUpdated, this.UpdateListHandler);

         // TryResolve lets the screen build without an import service, which leaves the
         // import-again link hidden.
         this.importService = Ioc.TryResolve<IImportService>();
         ImportContext importContext = importService?.ImportContext;

         // Visible only when the service, its context and a General import type are all present;
         // any other combination hides the link.
         this.ImportAgainVisible = (importService != null && importContext != null && importContext.ImportType == ImportSourceType.General) ? Visibility.Visible : Visibility.Hidden;
         // Always the opposite of ImportAgainVisible, so exactly one of the two links is shown.
         this.NotImportAgainVisible = (this.ImportAgainVisible == Visibility.Hidden) ? Visibility.Visible : Visibility.Hidden;

         // Follows ImportAgainVisible except for small business, where the W-2 panel collapses.
         // For example, a General import for small business gives Visible, Hidden, Collapsed.
         this.ShowW2Import = (this.ImportAgainVisible == Visibility.Visible && EasyStepActions.IsSmallBusiness) ? Visibility.Collapsed : this.ImportAgainVisible;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ImportSummaryViewModel" /> class.
      /// </summary>
      /// <param name="env">The ViewViewModel context for the view.</param>
      public ImportSummaryViewModel(ViewExecutionContext env)
         : base(env)
      {
         // This constructor resolves the service strictly and loads no account list.
         importService = Ioc.Resolve<IImportService>();

         // The no-op commands are preset so the lazy getters return them, and clicks in this
         // context do nothing.
         myImportDoneCommand = new RelayCommand(() => { });

         myAddW2Command = new RelayCommand(() => { });

         myAddMoreDocumentsCommand = new RelayCommand(() => { });
      }

      public void Release()
      {
         // Only the ReadWrite context unsubscribes.
         if (ViewExecutionContext != ViewExecutionContext.ReadWrite) return;

         ServiceMediator.CommandMediator.Unsubscribe(ServiceEvents.ImportedListUpdated, this.UpdateListHandler);
      }

      /// <summary>
      /// Matches the mediator's handler signature. The reload replaces the collection reference, so
      /// the property-changed notice makes bindings pick up the new one.
      /// </summary>
      private object UpdateListHandler(object sender, EventArgs args)
      {
         this.ImportSourceAccountList = GetImportSourceAccounts();
         this.OnPropertyChanged("ImportSourceAccountList");
         return null;
      }

      /// <summary>
      /// Import again link visibility.
      /// </summary>
      public Visibility ImportAgainVisible { get; private set; }

      /// <summary>
      /// Not Import again link visibility.
      /// </summary>
      public Visibility NotImportAgainVisible { get; private set; }

      /// <summary>
      /// Specifies whether W-2 Import panel should be visible or not
      /// </summary>
      public Visibility ShowW2Import { get; private set; }

      /// <summary>
      /// Holds Command for import done view model.
      /// </summary>
      public System.Windows.Input.ICommand ImportDoneCommand
      {
         get
         {
            // Created on first access, so the command keeps one instance for the life of the view
            // model.
            if (myImportDoneCommand == null)
            {
               myImportDoneCommand = new RelayCommand(() =>
               {
                  this.ExecuteImportDone();
               });
            }

            return myImportDoneCommand;
         }
      }

      /// <summary>
      /// Executes import done command.
      /// </summary>
      public void ExecuteImportDone()
      {
         IImportService importService = Ioc.Resolve<IImportService>();
         importService.SetImportStatus(IMPORT_DONE);

         IInterview interview = Ioc.Resolve<IInterview>();
         interview.SetUserControlResultCode((int)EasyStepResultCodeType.Continue);

         // The summary is built only after the status and result code are set. documentName must
         // be filled before it is placed in the event below.
         BuildImportSummary();
         Import1099FI importIRSFormDataIdentification = new Import1099FI();
         importIRSFormDataIdentification.Step = FIImportStepName.SelectedList.ToString();
         importIRSFormDataIdentification.ImportedDocNames = documentName;
         importIRSFormDataIdentification.EventName = "Import";

         ServiceMediator.EventMediator.Publish(IMPROVED_METRICS_EVENT, null, new ImprovedMetricsAggregatorEventArgs(importIRSFormDataIdentification));
      }

      /// <summary>
      /// Build items to be sent to metrics
      /// </summary>
      private void BuildImportSummary()
      {
         try
         {
            int i = 1;
            // Counts documents per parsed form type. An empty type goes to UNKNOWN, a seen type is
            // incremented, and a new type starts at 1.
            Dictionary<string, int> docunmentTypeCounter = new Dictionary<string, int>() { { UNKNOWN_DOC_TYPE, 0 } };
            foreach (var account in this.ImportSourceAccountList)
            {
               // Keeps only the first word of the account description, so "Example Bank"
               // contributes "Example".
               string description = account.Description.Split(' ')[0];
               fiNames += string.Format(FI_NAMES_FORMAT, i++, description);
               docsCount += account.ImportableInstanceRefList.Count;
               foreach (var docs in account.ImportableInstanceRefList)
               {
                  string docType = GetFIDocumentType(docs.Description);
                  if (string.IsNullOrEmpty(docType))
                  {
                     docunmentTypeCounter[UNKNOWN_DOC_TYPE]++;
                  }
                  else if (docunmentTypeCounter.ContainsKey(docType))
                  {
                     docunmentTypeCounter[docType]++;
                  }
                  else
                  {
                     docunmentTypeCounter[docType] = 1;
                  }
               }
            }

            // Two documents parsed as 1099INT and none unknown give "UNKNOWN - 0, 1099INT - 2, ".
            foreach (var item in docunmentTypeCounter)
            {
               documentName += string.Format(DOC_TYPE_FORMAT, item.Key, item.Value);
            }
         }
         catch (Exception exception)
         {
            // Any failure, such as a null description, is only logged. The fields keep whatever
            // was appended before the failure.
            Logger.Instance().Error("ImportSummaryViewModel::BuildImportSummary - Exception while building import summary for metrics.", exception);
         }

      }

      /// <summary>
      /// Gets Form Type from documentDescription. We need to parse the description to retrieve docType.
      /// doctype can be written before going to FI or after going to FI.
      /// Example, doctype is written before going to FI : 1099 - FORMS, 1098 - FORMS FROM EXAMPLE BANK, etc.         
      /// Example, doctype is written after going to FI : Example Bank+1098, Other Bank+1098, etc
      /// Example above, 1099 and 1098 are form types.
      /// This method will return 1099INT, from : 1099 - INT FROM EXAMPLE BANK or Example Bank+1099INT
      /// </summary>
      /// <param name="docDescription"></param>
      /// <returns></returns>
      private string GetFIDocumentType(string docDescription)
      {
         const string MATCH_PATTERN1 = ".*?([a-zA-Z]+)(\\W*)(\\d\\d\\d\\d).*$";
         const string MATCH_PATTERN2 = ".*(\\d\\d\\d\\d)(\\W*)([a-zA-Z]+).*$";

         try
         {
            // Tries the digits-then-letters form first. The greedy prefix makes it use the last
            // four-digit run that is followed by letters.
            if (Regex.Match(docDescription, MATCH_PATTERN2, RegexOptions.IgnoreCase).Success)
            {
               var match = Regex.Match(docDescription, MATCH_PATTERN2, RegexOptions.IgnoreCase);
               // "1099 - INT FROM EXAMPLE BANK" gives 1099 + INT = "1099INT", and "Example
               // Bank+1099INT" gives the same.
               return $"{match.Groups[1]}{match.Groups[3]}";
            }
            else if (Regex.Match(docDescription, MATCH_PATTERN1, RegexOptions.IgnoreCase).Success)
            {
               var match = Regex.Match(docDescription, MATCH_PATTERN1, RegexOptions.IgnoreCase);
               // Used when no letters follow the digits. "Example Bank+1098" gives "Bank", "+",
               // "1098" and returns "1098Bank".
               return $"{match.Groups[3]}{match.Groups[1]}";
            }
         }
         catch (Exception exception)
         {
            // A null description makes Regex.Match throw, which ends here with an empty type. The
            // caller counts that as UNKNOWN.
            Logger.Instance().Error("ImportSummaryViewModel::GetFIDocumentType - Exception while parsing document type from docs name for metrics.", exception);
            return string.Empty;
         }
         return string.Empty;
      }

      private RelayCommand myAddW2Command;

      /// <summary>
      /// Holds Command to add W-2.
      /// </summary>
      public System.Windows.Input.ICommand AddW2Command
      {
         get
         {
            if (myAddW2Command == null)
            {
               myAddW2Command = new RelayCommand(() =>
               {
                  this.ExecuteAddW2();
               });
            }

            return myAddW2Command;
         }
      }

      /// <summary>
      /// Executes Add W2 Command.
      /// </summary>
      public void ExecuteAddW2()
      {
         IImportService importService = Ioc.Resolve<IImportService>();
         importService.SetImportStatus(IMPORT_W2);

         IInterview interview = Ioc.Resolve<IInterview>();
         interview.SetUserControlResultCode((int)EasyStepResultCodeType.Continue);
      }

      private RelayCommand myAddMoreDocumentsCommand;

      /// <summary>
      /// Holds Command for add more documents.
      /// </summary>
      public System.Windows.Input.ICommand AddMoreDocumentsCommand
      {
         get
         {
            if (myAddMoreDocumentsCommand == null)
            {
               myAddMoreDocumentsCommand = new RelayCommand(() =>
               {
                  this.ExecuteAddMoreDocuments();
               });
            }

            return myAddMoreDocumentsCommand;
         }
      }

      /// <summary>
      /// Executes add more documents command.
      /// </summary>
      public void ExecuteAddMoreDocuments()
      {
         // Uses the service resolved by the constructor instead of resolving it again.
         importService.SetImportStatus(IMPORT_AGAIN);

         IInterview interview = Ioc.Resolve<IInterview>();
         interview.SetUserControlResultCode((int)EasyStepResultCodeType.Continue);
         //firing event to track the click on 'Add more documents' link
         Import1099FI importIRSFormDataIdentification = new Import1099FI();
         importIRSFormDataIdentification.Step = FIImportStepName.SelectedList.ToString();
         importIRSFormDataIdentification.AddMoreDocs = ImportStatus.Clicked.ToString();
         importIRSFormDataIdentification.EventName = "Import";
         ServiceMediator.EventMediator.Publish(IMPROVED_METRICS_EVENT, null, new ImprovedMetricsAggregatorEventArgs(importIRSFormDataIdentification));

      }

      private System.Windows.Input.ICommand myBackCommand;

      /// <summary>
      /// Gets the command to execute when the Back button is clicked.
      /// </summary>
      /// <value>The back command.</value>
      public System.Windows.Input.ICommand BackCommand
      {
         get
         {
            if (myBackCommand == null)
            {
               // Binds directly to ExecuteBack, with no wrapper lambda.
               myBackCommand = new RelayCommand(this.ExecuteBack);
            }

            return myBackCommand;
         }
      }

      /// <summary>
      /// Executes the back command.
      /// </summary>
      internal void ExecuteBack()
      {
         string docImportScreen = PATH_IMPORT;
         string docImportComponet = IMPORT_START_COMPONENT;
         IImportService importService = Ioc.TryResolve<IImportService>();
         // FromInterview is true when the import was entered from the interview. In that case Back
         // returns to the current history entry.
         bool cameFromEP06 = importService.ImportContext.FromInterview;
         bool bIsQuickBooks = Import.IsQuickBooksImport();
         IEasyStepInterop EasyStepInterop = Ioc.TryResolve<IEasyStepInterop>();

         if (!cameFromEP06 && bIsQuickBooks)
         {
            // The import-start location is handed to EatHistory before jumping to it.
            EasyStepInterop.History.EatHistory(new EZStepLocation(docImportScreen, docImportComponet));

            IInterview interview = Ioc.Resolve<IInterview>();
            interview.JumpToEasyStep(docImportScreen, docImportComponet, string.Empty);
         }
         else
         {
            IHistory historyManager = Ioc.Resolve<IEasyStepInterop>().History;
            IInterview interview = Ioc.Resolve<IInterview>();
            // Jumps to the map, entry and formset recorded as the current history location.
            interview.JumpToEasyStep(historyManager.CurrentHistory.MapId, historyManager.CurrentHistory.EntryId, historyManager.CurrentHistory.FormsetId);
         }
      }

      /// <summary>
      /// Removes import source item selected.
      /// </summary>
      /// <param name="parent">The parent.</param>
      /// <param name="index">The index.</param>
      public void RemoveSelectedItem(ImportSummaryUC parent, int index)
      {
         // Removal is allowed only in the ReadWrite context.
         if (this.ViewExecutionContext != ViewExecutionContext.ReadWrite) return;


         // ElementAt follows the list's enumeration order, and an index outside it throws.
         var selectedSource = this.ImportSourceAccountList.ElementAt(index);
         // Swaps the hosting control's content to the delete confirmation for that source instead
         // of removing it here.
         parent.Content = new ImportDeleteConfirmationUC(selectedSource);
      }

      /// <summary>
      /// Returns the service's own collection after filling display fields on each entry.
      /// </summary>
      public ICollection<ImportSourceAccounts> GetImportSourceAccounts()
      {
         ICollection<ImportSourceAccounts> accounts = Ioc.Resolve<IImportService>().ImportSourceAccountList;

         foreach (ImportSourceAccounts account in accounts)
         {
            this.SetAccountProperties(account);
         }

         return accounts;
      }

      /// <summary>
      /// Sets the account properties.
      /// </summary>
      /// <param name="account">A <see cref="ImportSourceAccounts"/> instance.</param>
      internal void SetAccountProperties(ImportSourceAccounts account)
      {
         // A description such as "TXF:myfile" gives FileType "TXF" and FileName "myfile". Without
         // a colon, only FileType is set.
         string[] descr = account.Description.Split(':');

         account.FileType = descr[0];

         if (descr.Length > 1)
            account.FileName = descr[1];

         if (account.ImportableInstanceRefList != null)
         {
            foreach (ImportableInstanceRefs refs in account.ImportableInstanceRefList)
            {
               // The last '$' splits each document description into a category and an amount.
               int i = refs.Description.LastIndexOf('$');
               if (i != -1)
               {
                  // Carets are removed from the category, so "Interest ^income$125" gives
                  // "Interest income".
                  refs.Category = refs.Description.Substring(0, i).Replace("^", String.Empty).Trim();

                  // A '$' in the last position means no amount text, which is shown as "$0.00".
                  if (i + 1 != refs.Description.Length)
                  {
                     string tempAmount = refs.Description.Substring(i + 1).Trim();
                     // Whole amounts get cents added: "125" becomes "$125.00", and blank text
                     // after trimming becomes "$0.00". Amounts with a dot, such as "12.5", are
                     // kept as "$12.5".
                     if (!tempAmount.Contains("."))
                     {
                        System.Text.StringBuilder amount = new System.Text.StringBuilder();
                        amount.AppendFormat("{0}.00", (string.IsNullOrEmpty(tempAmount) ? "0" : tempAmount));
                        refs.Amount = "$" + amount.ToString();
                     }
                     else
                     {
                        refs.Amount = "$" + tempAmount;
                     }
                  }
                  else
                  {
                     refs.Amount = "$0.00";
                  }
               }
               else
               {
                  // Without a '$', the whole description becomes the category and Amount is left
                  // untouched.
                  refs.Category = refs.Description;
               }
            }
         }
      }
   }
}
