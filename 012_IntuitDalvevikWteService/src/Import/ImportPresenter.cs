using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// ImportPresenter is responsible for supporting the import UI.
    /// </summary>
    public class ImportPresenter
    {
        /// <summary>
        /// ImportPresenter ctor
        /// </summary>
        public ImportPresenter()
        {
        }

        /// <summary>
        /// A collection of importable Fi sources
        /// </summary>
        public ICollection<ImportableFiSource> ImportableFiSourceList
        {
            get
            {
                // The list is fetched again on every get. Nothing is cached here.
                return (ImportService.GetImportableFiSourceList((ImportSourceType)Intuit.Dalvevik.Map.FileLoadingService.ImportSourceSupport.Everything));
            }
        }

        //
        // Member vars
        //
        private IImportService myImport;

        /// <summary>
        /// ImportWizard data access service
        /// </summary>
        public IImportService ImportService
        {
            get
            {
                if (null == myImport)
                {
                    // Falls back to the shared service instance when none was injected. A null
                    // assignment through the setter also brings back that instance on the next
                    // get.
                    myImport = Intuit.Dalvevik.Wte.Service.Import.ImportService.Instance;
                }
                return myImport;
            }
            set
            {
                myImport = value;
            }
        }

        /// <summary>
        /// Sets the selected fi to be imported by the index may added to map
        /// </summary>
        /// <param name="selectedKey"></param>
        /// <returns>true if successfully set else false</returns>
        public bool SetSelectedFi( String selectedKey )
        {
            // A negative value means no match. Ordinal-style CompareTo equality is used, and the
            // first match wins when keys are duplicated.
            int matchIndex = -1;
            // Keys are looked up in the same full source list that ImportableFiSourceList exposes.
            foreach (ImportableFiSource fiSource in this.ImportService.GetImportableFiSourceList((ImportSourceType)Intuit.Dalvevik.Map.FileLoadingService.ImportSourceSupport.Everything))
            {
                // A null selectedKey never matches, and a null Key on a source would throw.
                if (fiSource.Key.CompareTo(selectedKey) == 0)
                {
                    matchIndex = fiSource.Index;
                    break;
                }
            }

            // A source with a negative Index is treated like no match.
            if (matchIndex >= 0)
            {
                ImportService.SetSelectedFiIndex(matchIndex);
                return true;
            }

            return false;
        }
    }
}
