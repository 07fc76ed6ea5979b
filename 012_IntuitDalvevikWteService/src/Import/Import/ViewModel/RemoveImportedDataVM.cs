/*
 * Backs the remove-imported-data window. It flattens the import service's source accounts and
 * their importable items into one display list, with each account row followed directly by its
 * item rows. Loading also rewrites fields on the service's objects: account descriptions are split
 * into file type and name, and item descriptions into category and amount. Deleting asks for
 * confirmation through an alert published on CommandMediator, then removes checked accounts whole
 * or checked items one by one. It announces the change, reloads the list and closes the window
 * once no accounts remain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Import.Import.WPF;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Kernel;
using System.Windows.Forms;
using System.Windows.Data;
using System.Globalization;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Import.Import.ViewModel
{
     /// <summary>
     /// Returns a boxed bool, true for any non-null value, rather than a Visibility. The conversion
     /// is one-way, and ConvertBack always throws.
     /// </summary>
     public class VisibilityConverter : IValueConverter
     {
         public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
         {
             return value != null;
         }
 
         public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
         {
             throw new NotSupportedException();
         }
     }
    /// <summary>
    /// Wraps one display row. Layout depends only on whether DataItem is an ImportSourceAccounts (a
    /// parent row) or anything else, including null (a child row).
    /// </summary>
    public class ImportDisplayItem
    {
        public ImportData DataItem { get; set; }

        /// <summary>
        /// Parent rows start in column 0 and span 2 columns. Child rows sit in column 1 with a span
        /// of 0.
        /// </summary>
        public int Column
        {
            get
            {
                if (IsParent())
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }
        public int ColumnSpan
        {
            get
            {
                if (IsParent())
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returned as a numeric string, "800" for parents and "400" for children, for the view to
        /// turn into a font weight.
        /// </summary>
        public string FontWeight
        {
            get
            {
                if (IsParent())
                {
                    return "800";
                }
                else
                {
                    return "400";
                }
            }
        }

        private bool IsParent()
        {
            if (DataItem is ImportSourceAccounts)
            {
                return true;
            }
            return false;
        }
    }

    public class RemoveImportedDataVM : ViewModelBase
    {
        /// <summary>
        /// Holds the list returned by ImportSourceAccountList at the last load. DeleteImports walks
        /// it, and the close check reads its count.
        /// </summary>
        private IList<ImportSourceAccounts> myImportAccoutList;
        private RemoveImportedDataWindow parentWindow;
        private RelayCommand<string> myDeleteImportsCommand;


        public ObservableCollection<ImportDisplayItem> ImportDisplayList { get; set; }

        /// <summary>
        /// Data is loaded before the window is stored, because parentWindow is needed only later,
        /// after a deletion.
        /// </summary>
        public RemoveImportedDataVM(RemoveImportedDataWindow window)
        {
            GetImportedData();
            parentWindow = window;
        }

        private void GetImportedData()
        {
            // A new collection replaces the old one on each load. The notification at the end is
            // what makes the view rebind to it.
            ImportDisplayList = new ObservableCollection<ImportDisplayItem>();
            myImportAccoutList = Factory.Ioc.Resolve<IImportService>().ImportSourceAccountList;
            foreach (ImportSourceAccounts source in myImportAccoutList)
            {
                SetAccountProperties(source);
            }
            OnPropertyChanged("ImportDisplayList");
        }

        private void SetAccountProperties(ImportSourceAccounts account)
        {
            // Splits on ':'. For example, "W2:file.pdf" sets FileType to "W2" and FileName to
            // "file.pdf". With no colon, only FileType is set and FileName keeps its previous
            // value. Any part after a second colon is dropped.
            string[] acctDescParts = account.Description.Split(':');

            account.FileType = acctDescParts[0];
           
            if (acctDescParts.Length > 1)
            {
                account.FileName = acctDescParts[1];
            }

            ImportDisplayItem parentDisplayRow = new ImportDisplayItem();
                parentDisplayRow.DataItem =  account;
                ImportDisplayList.Add(parentDisplayRow);


            if (account.ImportableInstanceRefList != null)
            {
                foreach (ImportableInstanceRefs child in account.ImportableInstanceRefList)
                {
                    child.ParentSourceAccount = account;
                    // '^' marks are removed first, and '$' separates the description from the
                    // amount. For example, "Wages^$1200" gives Category and Description "Wages"
                    // and Amount "1200.00". "Tips$1200.5" keeps "1200.5", because ".00" is
                    // appended only when there is no dot. Description is overwritten with the
                    // cleaned text, so if the same object is loaded again it has no '$' and Amount
                    // keeps its earlier value.
                    string[] accountDataParts = child.Description.Replace("^", string.Empty).Split('$');
                    if (accountDataParts.Length > 0)
                    {
                        child.Category = accountDataParts[0].Trim();
                        child.Description = accountDataParts[0].Trim();
                    }
                    if (accountDataParts.Length > 1)
                    {
                        if (!accountDataParts[1].Contains("."))
                        {
                            StringBuilder amt = new StringBuilder();
                            amt.AppendFormat("{0}.00", accountDataParts[1]);
                            child.Amount = amt.ToString();
                        }
                        else
                        { 
                            child.Amount = accountDataParts[1];
                        }
                    }

                    // Item rows are added straight after their account row, so each account's
                    // items follow it in the list.
                    parentDisplayRow = new ImportDisplayItem();
                    parentDisplayRow.DataItem = child;
                    ImportDisplayList.Add(parentDisplayRow);
                }
            }
        }

        /// <summary>
        /// The command is created on first access and reused afterwards. Its string parameter is
        /// forwarded to ExecuteDeleteImports.
        /// </summary>
        public ICommand DeleteImportsCommand
        {
            get
            {
                return myDeleteImportsCommand ?? (myDeleteImportsCommand = new RelayCommand<string>(
                                 (o) =>
                                 {
                                     ExecuteDeleteImports(o);
                                 }));
            }
        }

        private void ExecuteDeleteImports(string param)
        {
            AlertEventArgs e = new AlertEventArgs(
                        "Are you sure you want to remove these imported items?",
                         MessageBoxButtons.YesNo,
                         MessageBoxIcon.Question);

            // e.Result is read right after Publish returns, so deletion runs only if a handler
            // sets Yes on this same object during the publish.
            CommandMediator.Publish(ServiceCommands.AlertPrompt, null, e);
            if (e != null && e.Result == System.Windows.Forms.DialogResult.Yes)
            {
                DeleteImports();
            }
        }

        private void DeleteImports()
        {
            IList<ImportSourceAccounts> myImportAccountList = myImportAccoutList;

            // Walks from the last account to the first. If DeleteSource removes an entry from this
            // list, the entries still to be visited keep their positions.
            for (int acctIndex = myImportAccountList.Count; acctIndex > 0; acctIndex--)
            {
                ImportSourceAccounts account = myImportAccountList[acctIndex-1];
                // A checked account is deleted whole and its items are not examined. Otherwise
                // each checked item is deleted by the account's and item's Index values, again
                // from last to first.
                if (account.Checked)
                {
                    Factory.Ioc.Resolve<IImportService>().DeleteSource(account);
                }
                else
                {
                    if (account.ImportableInstanceRefList != null)
                    {
                        for (int impList = account.ImportableInstanceRefList.Count; impList > 0; impList--)
                        {
                            ImportableInstanceRefs importable = account.ImportableInstanceRefList[impList - 1];
                            if (importable != null && importable.Checked)
                            {
                                Factory.Ioc.Resolve<IImportService>().DeleteImportable(account.Index, importable.Index);
                            }
                        }
                    }
                }
            }

            // Listeners are notified first, and then the list is rebuilt from the service so the
            // view shows what remains.
            CommandMediator.Publish(ServiceEvents.ImportedListUpdated, null, new System.EventArgs());

            GetImportedData();

            // The window closes only when no accounts are left. Otherwise it stays open on the
            // refreshed list.
            if (myImportAccoutList.Count == 0)
            {
                if (parentWindow != null)
                {
                    parentWindow.Close();
                }
            }
        }

    }
}
