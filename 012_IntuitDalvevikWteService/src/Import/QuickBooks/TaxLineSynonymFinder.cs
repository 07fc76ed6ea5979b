/*
 * Loads a comma-separated synonyms file that maps tax line IDs per formset (1120, 1120S and 1065,
 * or 1040) to an account type, a display name and a set of keywords, then answers lookups against
 * the loaded rows. The file path comes from configuration unless it is set directly.
 * CanLoadSynonyms only checks that the file opens, while LoadSynonyms parses each line into a
 * TaxLineSynonymRow kept in TaxLineSynonymList. Every lookup method scans that list, so
 * LoadSynonyms must run first, since before it the list is null. Accounts are matched either by
 * their existing tax line ID or, failing that, by comparing the account name with row keywords in
 * three progressively looser passes.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map.Base.Config;
           
namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// Each lookup below is a linear scan over the loaded rows in file order, with no index by
    /// formset or account type.
    /// </summary>
    internal class TaxLineSynonymFinder : ITaxLineSynonymFinder
    {
        /// <summary>
        /// Null until it is read from configuration or set; an empty value also causes a fresh
        /// configuration read.
        /// </summary>
        private string mySynonymsFilePath;

        /// <summary>
        /// Replaced with a new list on every LoadSynonyms call, and null before the first call.
        /// </summary>
        public List<TaxLineSynonymRow> TaxLineSynonymList;

        public string SynonymsFilePath
        {
            get
            {
                // The configured path is cached only when it is non-empty. An empty configured
                // value is read again on each access, and File.Exists then reports false for it.
                if (string.IsNullOrEmpty(mySynonymsFilePath))
                {
                    IBaseConfiguration synonymFindeConfig = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                    mySynonymsFilePath = synonymFindeConfig.GetString("Intuit.Dalvevik.Wte.Service.Import.QuickBooks.TaxLineSynonymsFile", string.Empty);
                }
                return mySynonymsFilePath;
            }
            set
            {
                mySynonymsFilePath = value;
            }
        }

        public bool CanLoadSynonyms()
        {
            // Opens the file only to prove it can be read, then closes it in finally; nothing is
            // parsed here.
            Stream stream = null;
            bool retVal = false;
            try
            {
                if (File.Exists(SynonymsFilePath))
                {
                    stream = new FileStream(SynonymsFilePath, FileMode.Open, FileAccess.Read);
                    retVal = true;
                }
            }
            catch (IOException e)
            {
                // Only IOException is caught and logged, which leaves the result false. Other
                // exceptions, such as UnauthorizedAccessException, propagate to the caller.
                string message = string.Format("Error occurred while reading synonyms table '{0}'. IO Exception: {1}", SynonymsFilePath, e.Message);
                Logger.Instance().Error("[QBImport]: QBSDKConnector.CanConnect()::" + message, e);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return retVal;
        }

        public bool LoadSynonyms()
        {
            // Reset before the existence check, so a failed load leaves an empty list rather than
            // stale rows or null, and the lookups then simply find nothing.
            TaxLineSynonymList = new List<TaxLineSynonymRow>();

            if (!File.Exists(SynonymsFilePath))
            {
                string msg = "Synonyms file missing. File Name: " + SynonymsFilePath;
                Logger.Instance().Error("[QBImport]: " + msg);
                return false;
            }

            string fileString;
            using (Stream stream = new FileStream(SynonymsFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    fileString = reader.ReadToEnd();
                }
            }
            // Splits on LF only and drops blank lines. With CRLF files each line keeps a trailing
            // carriage return, which the later Trim calls strip from the last field.
            string[] fileBlocks = fileString.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

            if (fileBlocks.Length > 0)
            {
                foreach (string fileBlock in fileBlocks)
                {
                    // Only lines containing the account type marker are data rows; headers and
                    // other text are skipped.
                    if (fileBlock.Contains("type_"))
                    {
                        // Passive Loss Carryover (Current Year) | passive_losses_carryover2 | 1120 | type_othasset,type_fixasset | 46973 |  | Form 8582 Test List,Global Tax Table

                        IList<string> parts = new List<string>();
                        // Without quotes, a plain comma split is enough. Quoted fields need the
                        // character scan below so that commas inside a name stay in one field.
                        if (!fileBlock.Contains("\""))  //if there's no strings with delimiters inside, we're safe splitting at commas
                        {
                            parts = fileBlock.Split(new[] { ',' }).ToList();
                        }
                        else
                        {
                            //manually watch for quoted sections with internal commas
                            bool inQuote = false;
                            List<char> chars = new List<char>();
                            // Quote characters toggle inQuote and are dropped from the output, so
                            // a field written as "Rent, Lease" becomes Rent, Lease in a single
                            // part.
                            for (int i = 0; i < fileBlock.Length; i++)
                            {
                                if (fileBlock[i] == '"')
                                {
                                    inQuote = !inQuote;
                                }
                                else if (fileBlock[i] == ',')
                                {
                                    if (inQuote)
                                    {
                                        chars.Add(fileBlock[i]);
                                    }
                                    else
                                    {
                                        parts.Add(new string(chars.ToArray()));
                                        chars.Clear();
                                    }
                                }
                                else
                                {
                                    chars.Add(fileBlock[i]);
                                }

                                // The last character flushes the pending field, so the final field
                                // is added even without a trailing comma; a trailing comma yields
                                // an empty final field.
                                if (i == fileBlock.Length - 1)  //if end of parsing
                                {
                                    parts.Add(new string(chars.ToArray()));
                                    chars.Clear();
                                }
                            }
                        }

                        // Lines with fewer than two fields cannot hold an ID and a type, so they
                        // are skipped. CreateSynonymRowFromParts returns null when neither layout
                        // fits.
                        if (parts.Count >= 2)
                        {
                            TaxLineSynonymRow row = CreateSynonymRowFromParts(parts);

                            if (row != null)
                            {
                                TaxLineSynonymList.Add(row);
                            }
                        }
                    }
                }
            }
            // True means the file existed and was read, even if no line produced a row.
            return true;
        }

        /// <summary>
        /// Returns the first row whose account type matches and whose ID for this formset equals
        /// taxLineID, or null when no row does.
        /// </summary>
        public TaxLine GetTaxLine(int taxLineID, QBAccountType accountType, string formsetID)
        {
            TaxLine retVal = null;

            foreach (TaxLineSynonymRow synonym in TaxLineSynonymList)
            {
                if ((synonym.AccountType == accountType) &&
                    synonym.TaxLineIDList.ContainsKey(formsetID))
                {
                    int synonymTaxLineID = synonym.TaxLineIDList[formsetID];
                    if (synonymTaxLineID == taxLineID)
                    {
                        retVal = new TaxLine()
                        {
                            ID = synonymTaxLineID,
                            Name = synonym.Name
                        };
                        break;
                    }
                }
            }

            return retVal;
        }
        /// <summary>
        /// Chooses the layout by where the type_ marker sits: field 3 for the three-formset layout,
        /// otherwise field 1 for the 1040 layout. Example: 12,34,,type_exp,Rent,rent;lease gives
        /// 1120=12, 1120S=34, 1065=-1, type Expense, name Rent and keywords rent and lease.
        /// </summary>
        private TaxLineSynonymRow CreateSynonymRowFromParts(IList<string> parts)
        {
            TaxLineSynonymRow newSynonymRow = null;

            int nextTypeIdx = 3; // For 1120, 1120S and 1065
            int typeIdx = 1; // For 1040
            if (parts.Count > 3 && parts[nextTypeIdx].Trim().StartsWith("type_"))
            {
                newSynonymRow = new TaxLineSynonymRow();
                // An empty ID field becomes -1, which the lookups treat as no tax line for that
                // formset. A non-numeric field makes int.Parse throw a FormatException out of
                // LoadSynonyms.
                int taxline1120ID = String.IsNullOrEmpty(parts[0]) ? -1 : int.Parse(parts[0].Trim());
                int taxline1120SID = String.IsNullOrEmpty(parts[1]) ? -1 : int.Parse(parts[1].Trim());
                int taxline1065ID = String.IsNullOrEmpty(parts[2]) ? -1 : int.Parse(parts[2].Trim());

                newSynonymRow.TaxLineIDList = new Dictionary<string, int>();
                newSynonymRow.TaxLineIDList.Add("1120", taxline1120ID);
                newSynonymRow.TaxLineIDList.Add("1120S", taxline1120SID);
                newSynonymRow.TaxLineIDList.Add("1065", taxline1065ID);
                newSynonymRow.AccountType = GetQBAccountType(parts[3].Trim());
                // Quote characters become spaces and are then trimmed, so names from the plain
                // comma split lose their surrounding quotes.
                newSynonymRow.Name = parts[4].Replace('"', ' ').Trim();

                // Keywords are separated by semicolons within one field; empty entries are dropped
                // and each keyword is trimmed.
                string[] keywords = parts[5].Trim().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                newSynonymRow.KeyWords = keywords.Select((keyword) =>
                                                {
                                                    return keyword.Trim();
                                                }).ToList<string>();
            }
            else if (parts.Count > 1 && parts[typeIdx].Trim().StartsWith("type_")) // 1040 chart
            {
                // Example: 45,type_inc,Sales,sales;revenue has no marker in field 3, so this
                // branch stores 1040=45, type Income, name Sales and keywords sales and revenue.
                newSynonymRow = new TaxLineSynonymRow();
                int taxline1040ID = String.IsNullOrEmpty(parts[0]) ? -1 : int.Parse(parts[0].Trim());

                newSynonymRow.TaxLineIDList = new Dictionary<string, int>();
                newSynonymRow.TaxLineIDList.Add("1040", taxline1040ID);
                newSynonymRow.AccountType = GetQBAccountType(parts[1].Trim());
                newSynonymRow.Name = parts[2].Replace('"', ' ').Trim(); ;

                string[] keywords = parts[3].Trim().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                newSynonymRow.KeyWords = keywords.Select((keyword) =>
                                                {
                                                    return keyword.Trim();
                                                }).ToList<string>();
            }

            return newSynonymRow;
        }

        /// <summary>
        /// Unlike GetAllSynonymTaxLines, this ignores account type and keeps rows whose ID is -1,
        /// so entries with no line for the formset still appear.
        /// </summary>
        public List<TaxLine> GetAllTaxLines(string formsetID)
        {
            List<TaxLine> retVal = new List<TaxLine>();
            foreach (TaxLineSynonymRow synonym in TaxLineSynonymList)
            {
                if (synonym.TaxLineIDList.ContainsKey(formsetID))
                {
                    int synonymTaxLineID = synonym.TaxLineIDList[formsetID];
                    retVal.Add(new TaxLine()
                    {
                        ID = synonymTaxLineID,
                        Name = synonym.Name
                    });
                }
            }
            return retVal;
        }

        /// <summary>
        /// Uses the account's own tax line when it has one and QBImportUtil does not class it as
        /// Other for the formset; that ID match does not check the row's account type. Otherwise
        /// the account name and type drive the keyword search, which can return several rows.
        /// </summary>
        public List<TaxLine> GetSynonymTaxLines(Account account, string formsetID)
        {
            List<TaxLineSynonymRow> synonymLookupResults = new List<TaxLineSynonymRow>();
            if ((account.TaxLine != null) &&
                (QBImportUtil.IsOtherAccount(account, formsetID) == false))
            {
                //VSTS T0705860 - We choose to only bank on a non-Other tax line for this account (if any)
                IList<TaxLineSynonymRow> perfectTaxLineGroup = LookupTaxLineSynonyms(account.TaxLine,
                                                                                     formsetID,
                                                                                     TaxLineSynonymList);
                // Several rows can share one ID, but only the first in file order is used.
                if (perfectTaxLineGroup.Count > 0)
                {
                    synonymLookupResults.Add(perfectTaxLineGroup[0]);
                }
            }
            else
            {
                //VSTS T0706762 - If we don't have a non-Other tax line tagging we then have to lookup the spelt-out 
                //Tax Line name to see if we can get an understandable tax line from that.
                IList<TaxLineSynonymRow> groupLookupByAccountName = LookupTaxLineSynonyms(account.Name, 
                                                                                          account.Type, 
                                                                                          formsetID,
                                                                                          TaxLineSynonymList);
                if (groupLookupByAccountName.Count > 0)
                {
                    // The name lookup builds a List, so this cast hands back that same list of
                    // matches.
                    synonymLookupResults = groupLookupByAccountName as List<TaxLineSynonymRow>;
                }
            }

            List<TaxLine> recognizedTaxLines = new List<TaxLine>();
            // Converts each matched row to a TaxLine that carries its ID for this formset.
            foreach (TaxLineSynonymRow synonym in synonymLookupResults)
            {
                if (synonym.TaxLineIDList.ContainsKey(formsetID))
                {
                    int synonymTaxLineID = synonym.TaxLineIDList[formsetID];
                    recognizedTaxLines.Add(new TaxLine()
                    {
                        ID = synonymTaxLineID,
                        Name = synonym.Name
                    });
                }
            }

            return recognizedTaxLines;
        }

        /// <summary>
        /// Lists every row of the given account type that has a real ID (not -1) for the formset,
        /// as TaxLine values in file order.
        /// </summary>
        public List<TaxLine> GetAllSynonymTaxLines(QBAccountType accountType, 
                                                   string formsetID)
        {
            return
                 TaxLineSynonymList.Where(synonym => (synonym.AccountType == accountType) &&
                                                     synonym.TaxLineIDList.ContainsKey(formsetID))
                                    .Select(synonym => new { synonym = synonym, taxLineIDFromSynonym = synonym.TaxLineIDList[formsetID] })
                                    .Where(a => a.taxLineIDFromSynonym != -1)
                                    .Select(a => new TaxLine()
                                           {
                                               ID = a.taxLineIDFromSynonym,
                                               Name = a.synonym.Name
                                           }).ToList();          
        }
        
        /// <summary>
        /// Rows whose formset ID is -1 never match, so an account tax line ID of -1 finds nothing.
        /// </summary>
        private IList<TaxLineSynonymRow> LookupTaxLineSynonyms(TaxLine taxLine,
                                                               string formsetID,
                                                               IList<TaxLineSynonymRow> synonymLookupList)
        {
            List<TaxLineSynonymRow> retVal = new List<TaxLineSynonymRow>();
            foreach (TaxLineSynonymRow synonym in synonymLookupList)
            {
                if (synonym.TaxLineIDList.ContainsKey(formsetID))
                {
                    int synonymTaxLineID = synonym.TaxLineIDList[formsetID];
                    if (synonymTaxLineID != -1 &&
                        synonymTaxLineID == taxLine.ID)
                    {
                        retVal.Add(synonym);
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Name-matching strategies, which the name-based LookupTaxLineSynonyms tries in
        /// declaration order, from strictest to loosest.
        /// </summary>
        private enum AccountNameLookupType
        {
            FullWordMatch,
            SplitWordMatch,
            LastWordMatch
        }

        /// <summary>
        /// Moves to a looser strategy whenever the current one does not return exactly one row, and
        /// returns whatever the last attempted pass produced. Example: if the full-word pass finds
        /// two rows, the split pass zero and the last-word pass zero, the result is empty, not the
        /// earlier two.
        /// </summary>
        private IList<TaxLineSynonymRow> LookupTaxLineSynonyms(String accountName,
                                                               QBAccountType accountType,
                                                               string formsetID,
                                                               IList<TaxLineSynonymRow> synonymLookupList)
        {
            IList<TaxLineSynonymRow> retVal = LookupAccountName(accountName,
                                                                AccountNameLookupType.FullWordMatch,
                                                                accountType,
                                                                formsetID,
                                                                synonymLookupList);
            if (retVal.Count != 1) { retVal = LookupAccountName(accountName, AccountNameLookupType.SplitWordMatch, accountType, formsetID, synonymLookupList); }
            if (retVal.Count != 1) { retVal = LookupAccountName(accountName, AccountNameLookupType.LastWordMatch, accountType, formsetID, synonymLookupList); }
            return retVal;
        }

        private IList<TaxLineSynonymRow> LookupAccountName(string accountName,
                                                           AccountNameLookupType lookupType,
                                                           QBAccountType accountType,
                                                           string formsetID,
                                                           IList<TaxLineSynonymRow> synonymLookupList)
        {
            // Each row is added at most once, because the inner loop stops at its first matching
            // keyword. All comparisons ignore case.
            List<TaxLineSynonymRow> retVal = new List<TaxLineSynonymRow>();
            foreach (TaxLineSynonymRow synonym in synonymLookupList)
            {

                foreach (string keyword in synonym.KeyWords)
                {
                    bool isMatch = false;

                    if (lookupType == AccountNameLookupType.FullWordMatch)
                    {
                        // The whole account name must equal a keyword.
                        isMatch = (String.Compare(accountName, keyword, true) == 0);
                    }
                    else if (lookupType == AccountNameLookupType.SplitWordMatch)
                    {
                        // Splits on and, ampersand and slash separators, so Meals/Entertainment
                        // yields Meals and Entertainment, and either part may equal a keyword. A
                        // name without separators stays one part, which repeats the full-word
                        // test.
                        string[] parts = accountName.Split(new[] { " and ", "&", " & ", "/", " / " }, StringSplitOptions.None);
                        if (parts != null)
                        {
                            isMatch = parts.Any((part) =>
                            {
                                return String.Compare(part, keyword, true) == 0;
                            });
                        }
                    }
                    else if (lookupType == AccountNameLookupType.LastWordMatch)
                    {
                        // Only the text after the last space is compared, so Office Rent matches
                        // the keyword Rent.
                        string[] parts = accountName.Split(new[] { ' ' });
                        if (parts != null && parts.Length >0)
                        {
                            isMatch = (string.Compare(parts[parts.Length-1], keyword, true) == 0);
                        }
                    }

                    // A keyword hit counts only when the row's account type matches and the row
                    // has a real ID for the formset; otherwise the row's later keywords are still
                    // tried.
                    if (isMatch &&
                        (synonym.AccountType == accountType) &&
                        synonym.TaxLineIDList.ContainsKey(formsetID) &&
                        synonym.TaxLineIDList[formsetID] != -1)
                    {
                        retVal.Add(synonym);
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Matching is exact and case-sensitive on the trimmed field, and any value not listed
        /// falls back to Unknown.
        /// </summary>
        private static QBAccountType GetQBAccountType(string accountTypeStr)
        {
            // For the syns file "type_unknown | other"
            QBAccountType accountType = QBAccountType.Unknown;

            switch (accountTypeStr)
            {
                case "type_inc":
                    accountType = QBAccountType.Income;
                    break;
                case "type_exp":
                    accountType = QBAccountType.Expense;
                    break;
                case "type_cogs":
                    accountType = QBAccountType.CostOfGoodsSold;
                    break;
                case "type_curasset":
                    accountType = QBAccountType.CurrentAsset;
                    break;
                case "type_fixasset":
                    accountType = QBAccountType.FixedAsset;
                    break;
                case "type_othasset":
                    accountType = QBAccountType.OtherAsset;
                    break;
                case "type_curliab":
                    accountType = QBAccountType.CurrentLiability;
                    break;
                case "type_othliab":
                    accountType = QBAccountType.OtherLiability;
                    break;
                case "type_equity":
                    accountType = QBAccountType.OwnersEquity;
                    break;
            }
            return accountType;
        }

    }
}
