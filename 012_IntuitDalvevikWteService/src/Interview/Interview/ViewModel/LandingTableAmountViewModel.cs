/*
 * Turns a painted TextBlock into the parts of a landing dialog: a title, free body text, and a
 * table of description/amount rows. The TextBlock constructor walks the block's items once through
 * ParseInput. ParseInput decodes each Run with RetriveText and sends it to the title, the body
 * text or BuildItemsControlData, depending on its position and tab layout. The parameterless
 * constructor leaves everything empty, except in design mode, where sample content is loaded.
 * Every property setter raises a change notification so bound views refresh.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    #region LandingTableAmountViewModel
    public class LandingTableAmountViewModel : ViewModelBase
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of LandingTableAmountViewModel.
        /// </summary>
        public LandingTableAmountViewModel()
        {
            // Outside the designer, this constructor leaves the title and content empty and the
            // item list empty.
            if (this.IsInDesignMode)
            {
                LoadDesignDate();
            }
        }

        /// <summary>
        /// The TextBlock must not be null; it is read right away and is not kept afterwards.
        /// </summary>
        public LandingTableAmountViewModel(TextBlock tb)
        {
            ParseInput(tb);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Starts as an empty collection, so bindings never see null unless a caller sets it to
        /// null.
        /// </summary>
        private ObservableCollection<LandingAmountItem> landingItems = new ObservableCollection<LandingAmountItem>();
        public ObservableCollection<LandingAmountItem> LandingAmountItems 
        {
            get
            {
                return landingItems;
            }
            set 
            {
                landingItems = value;
                OnPropertyChanged("LandingAmountItems");
            }
        }

        private string dialogTitle = string.Empty;
        public string DialogTitle 
        {
            get 
            {
                return dialogTitle;
            }
            set 
            {
                dialogTitle = value;
                OnPropertyChanged("DialogTitle");
            }
        }

        /// <summary>
        /// Starts empty because ParseInput appends to it with += rather than assigning it.
        /// </summary>
        private string dialogContent = string.Empty;
        public string DialogContent
        {
            get
            {
                return dialogContent;
            }
            set
            {
                dialogContent = value;
                OnPropertyChanged("DialogContent");
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fills the dialog with fixed sample text and two rows so the designer shows something to
        /// lay out.
        /// </summary>
        private void LoadDesignDate()
        {
            DialogContent = "\n\n" + "Here are all wages and salaries you've entered so far:" + "\n\n";
            DialogTitle = "Wages and Salary";

            ObservableCollection<LandingAmountItem> tempItems = new ObservableCollection<LandingAmountItem>();

            LandingAmountItem item1 = new LandingAmountItem();
            item1.Description = "Example Employer W2";
            item1.Amount = "$1000";
            tempItems.Add(item1);

            LandingAmountItem item2 = new LandingAmountItem();
            item2.Description = "Intuit W2";
            item2.Amount = "$3000";
            tempItems.Add(item2);

            LandingAmountItems = tempItems;
        }

        /// <summary>
        /// Item 0 becomes the title only if it is a Run. Items that are neither Run nor LineBreak
        /// are skipped. Runs that hold tab-separated rows replace the whole table, so if several
        /// such Runs appear, only the last one's rows are shown.
        /// </summary>
        private void ParseInput(TextBlock tb)
        {
            ObservableCollection<LandingAmountItem> tempItems = new ObservableCollection<LandingAmountItem>();
            for (int i = 0; i < tb.Items.Length; i++)
            {
                var current = tb.ItemsList[i];
                if (current is Run)
                {
                    string displayText = RetriveText(current as Run);
                    // A Run at index 0 is treated as the title, whatever its text.
                    if (i == 0)
                    {
                        DialogTitle = displayText;
                    }
                    else if(displayText.Contains("\t")&& displayText.EndsWith("\t\n"))
                    {
                        // A run such as "Job A\t$100\t\nJob B\t$200\t\n" passes the test above and
                        // becomes two table rows instead of body text.
                        tempItems = BuildItemsControlData(displayText);
                        LandingAmountItems = tempItems;
                    }
                    else 
                    {
                        // Body runs are appended in document order, so the content reads as the
                        // runs and line breaks appear.
                        DialogContent += displayText;
                    }
                    
                }
                else if (current is LineBreak)
                {
                    // Line breaks become newline characters in the content, not separate items.
                    DialogContent += "\n";
                }
            }
        }

        /// <summary>
        /// Expects text made of rows, each ending in tab-newline, with a tab between description
        /// and amount.
        /// </summary>
        private ObservableCollection<LandingAmountItem> BuildItemsControlData(string displayText) 
        {
            
            ObservableCollection<LandingAmountItem> tempItems = new ObservableCollection<LandingAmountItem>();

            // For "Job A\t$100\t\nJob B\t$200\t\n", the split gives ["Job A\t$100", "Job B\t$200",
            // ""]. The trailing empty piece comes from the final separator.
            string[] busunissList = System.Text.RegularExpressions.Regex.Split(displayText, "\t\n");
            // Stops one short of the array length to skip that trailing empty piece. In the
            // example above, it builds exactly two rows.
            for (int i = 0;i < busunissList.Length-1; i++ )
            {
                LandingAmountItem item = new LandingAmountItem();
                // Each row must contain a tab, because index 1 is read as the amount. Text after a
                // second tab is ignored.
                string[] buzItem = busunissList[i].Split('\t');
                item.Description = buzItem[0];
                item.Amount = buzItem[1];
                tempItems.Add(item);
            }

            return tempItems;
        }

        /// <summary>
        /// Returns an empty string when the Run has no text list. Otherwise only the first entry of
        /// the list is used.
        /// </summary>
        private string RetriveText(Run objRun)
        {
            string displayText = string.Empty;
            if (objRun.TextList != null)
            {
                // HTML entities are decoded before TextProcessor runs, so the processor and the
                // tab checks in ParseInput see plain characters.
                displayText = WebUtility.HtmlDecode(objRun.TextList[0]);

                displayText = TextProcessor.ProcessText(displayText);
            }
            return displayText;
        }

        #endregion
    }
    #endregion
}
