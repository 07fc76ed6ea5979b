/*
 * Builds the bindable row list and display flags for a landing table screen from a LandingTable
 * definition, or from generated sample rows when none is given. PopulateData walks RowsList once,
 * treating title rows as group headers whose title, description and icon are copied onto each
 * following data row; only data rows go into Items. Table-level flags and TitleMargin are set
 * before the loop because each row copies the flags and BuildTitleTextBlock reads the margin.
 * Learn-more links, row visits and amount links go through three lazily created commands that hand
 * off to the interview presenter, IInterview or an amount window.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Service.Forms;
    using Intuit.Dalvevik.Wte.Service.Help;
    using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
    using Intuit.Dalvevik.Wte.Service.Interview.Screens;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using Run = System.Windows.Documents.Run;

    /// <summary>
    /// Drive landing table data.
    /// </summary>
    public class LandingTableViewModel : ViewModelBase
    {
        /// <summary>
        /// Identifies this table to IInterview.LandingTableVisit; DefaultData overwrites it with 1.
        /// </summary>
        private int myControlId;

        /// <summary>
        /// Item collection to display.
        /// </summary>
        private List<LandingItem> _Items = new List<LandingItem>();

        #region Commands
        /// <summary>
        /// Each command is created on first access of its property and reused afterwards.
        /// </summary>
        private RelayCommand<string> myLearnMoreCommand;
        private RelayCommand<int> myVisitCommand;
        private RelayCommand<Screens.TextBlock> myAmountLinkCommand;
        #endregion

        /// <summary>
        /// Initializes a new instance of the LandingTableViewModel class.
        /// </summary>
        public LandingTableViewModel()
        {
            // With no table definition the view model fills itself with sample rows.
            this.DefaultData();
        }

        /// <summary>
        /// Initializes a new instance of the LandingTableViewModel class.
        /// </summary>
        public LandingTableViewModel(LandingTable lt, int controlId)
        {
            // Set before DefaultData, which replaces it with 1 when lt is null.
            this.myControlId = controlId;
            if (lt == null)
            {
                this.DefaultData();
            }
            else
            {
                this.PopulateData(lt);
            }
        }

        /// <summary>
        /// Go through the list of LandingTableRows and count the rows in each group.
        /// </summary>
        private List<int> GetGroupCounts(LandingTable lt)
        {
            // Starts at -1 so the first title row moves it to group 0. Data rows before any title
            // row are not counted because the list is still empty. Example: title, A, B, title, C
            // gives [2, 1]; a title followed directly by another title gives 0.
            int currentCnt = -1;
            List<int> cnt = new List<int>();
            foreach (var id in lt.RowsList)
            {
                if (id.IsTitleTopic)
                {
                    // Start a new grouping
                    currentCnt++;
                    cnt.Add(0);
                }
                else
                {
                    // We are adding into group count.
                    if (cnt.Count > 0 && currentCnt < cnt.Count)
                    {
                        cnt[currentCnt]++;
                    }
                }
            }

            return cnt;
        }

        /// <summary>
        /// Translate lt object into LandingItem list for binding.
        /// </summary>
        private void PopulateData(LandingTable lt)
        {
            string groupTitle = "";
            string groupDescription = "";
            int currentIndex = 0;
            int groupIndex = -1;
            // Data-row count per group, indexed by groupIndex below, used to decide whether a row
            // gets the visit-all interface.
            var grpCnt = this.GetGroupCounts(lt);
            BitmapImage groupIcon = null;
            FindImageConverter converter = new FindImageConverter();
            // Position in RowsList, title rows included; it becomes each item's Index, and a
            // header's position becomes GroupIndex.
            int cnt = 0;
            // Computed first because the expand flag, the margin and every row's IsExpandable
            // depend on it; CanExpand may also write lt.Expandable.
            this.IsExpandable = this.CanExpand(lt);

            // Set the header columns
            this.HasLastYearColumn = lt.HasLastYearColumnSpecified ? lt.HasLastYearColumn : true;
            // Unspecified column flags default to shown.
            this.HasThisYearColumn = lt.HasCurrentYearColumnSpecified ? lt.HasCurrentYearColumn : true;
            // Visit-all is off unless specified and not Hidden.
            this.HasVisitAllInterface = lt.VisitAllSpecified ? (lt.VisitAll != LandingTableVisitAll.Hidden) : false;

            // turning off expand all
            this.ExpandAll = !this.IsExpandable;
            // Non-expandable tables are always fully shown; the two ExpandAll styles force it on
            // even when expandable.
            if (lt.Style == LandingTableStyle.ExpandAll || lt.Style == LandingTableStyle.ExpandAllDisplayOnly)
            {
                this.ExpandAll = true;
            }

            // figure the margin
            if (this.IsExpandable)
            {
                // Indent less as there is the set width column for the group expander
                this.TitleMargin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // Without the group expander column the title is indented 10 units instead.
                this.TitleMargin = new Thickness(10, 0, 0, 0);
            }

            // Title rows only update the current group state; only data rows are added to Items,
            // each carrying its group's header title, description, icon and position.
            foreach (var row in lt.RowsList)
            {
                var li = new LandingItem();
                if (row.IsTitleTopic)
                {
                    groupTitle = row.Title.Trim();
                    groupDescription = row.Description.Trim();
                    groupIcon = converter.FindImage(row.GraphicId.Trim());
                    // Remembers this header's position so the following data rows can point back
                    // to it.
                    currentIndex = cnt;
                    groupIndex++;

                    // for non expandable editing in the table
                    li.GroupTitle = row.Title.Trim();
                    li.Title = row.Title.Trim();
                    li.GroupDescription = row.Description.Trim();
                    li.GroupIcon = groupIcon;
                    li.GroupIndex = currentIndex; // this is the row of the header
                }
                else
                {
                    li.GroupTitle = groupTitle;
                    li.GroupDescription = groupDescription;
                    li.GroupIcon = groupIcon;
                    li.GroupIndex = currentIndex; // this is the row of the header

                    // Table flags are copied onto each row. Visit-all is then granted only for
                    // groups with more than one data row: in the [2, 1] example rows A and B get
                    // it, C does not, and rows before any title never do.
                    li.IsExpandable = this.IsExpandable;
                    li.HasLastYearColumn = this.HasLastYearColumn;
                    li.HasThisYearColumn = this.HasThisYearColumn;

                    // usage info
                    li.HasBeenVisited = row.HasBeenVisited;

                    // Visit All Interface - display on just display, show/hide on other
                    li.HasVisitAllInterface = this.HasVisitAllInterface && grpCnt.Count > 0 && groupIndex >= 0 && groupIndex < grpCnt.Count && grpCnt[groupIndex] > 1;

                    // Don't expand - replace
                    li.ExpandAll = this.ExpandAll;

                    // Index is the position in RowsList, not in Items: in title, A, B, title, C,
                    // row C has Index 4 and GroupIndex 3.
                    li.Index = cnt;
                    // Both Title and Description come from the row's Description.
                    li.Title = row.Description.Trim();
                    li.Description = row.Description.Trim();
                    li.LastYear = row.LYAmount.Trim();
                    li.ThisYear = row.CYAmount.Trim();
                    li.ToolTipTextBlock = row.TextBlock;
                    li.ActionTextGroup = "Visit All";
                    // Must follow the Title assignment because BuildTitleTextBlock copies
                    // item.Title into the text block.
                    this.BuildTitleTextBlock(row, li);
                    // The cast maps by numeric value between the two enum types.
                    li.RowStatus = (LandingItem.RowStatusType)row.RowStatus;
                    if (li.RowStatus == LandingItem.RowStatusType.MissingInfo)
                    {
                        // Rows with missing information offer Update instead of the row's own
                        // action text.
                        li.ActionText = "Update";
                    }
                    else
                    {
                        li.ActionText = row.ButtonActionSpecificTopic;
                    }

                    this.Items.Add(li);
                }

                cnt++;
            }

            // Set header text
            this.LastYear = "2008 Amount";
            // Only these two labels raise change notifications; the other properties set here
            // raise none.
            this.OnPropertyChanged("LastYear");
            this.ThisYear = "2009 Amount";
            this.OnPropertyChanged("ThisYear");
        }

        private void BuildTitleTextBlock(LandingTableRow r, LandingItem item)
        {
            var txtBlock = new System.Windows.Controls.TextBlock();
            txtBlock.VerticalAlignment = VerticalAlignment.Center;
            txtBlock.Margin = this.TitleMargin;
            txtBlock.TextWrapping = TextWrapping.Wrap;
            // TryFindResource returns null when no such style is found, leaving the default look.
            var headerStyle = txtBlock.TryFindResource("lndtblheaddescStyle") as Style;
            if (headerStyle != null)
            {
                txtBlock.Style = headerStyle;
            }

            txtBlock.Text = item.Title;
            item.TitleObject = txtBlock;
            // Only the first entry of the more-info list is considered, and only when it is a
            // Screens.Hyperlink; otherwise the title stays plain text.
            if (r.LTMoreInfo.Item.ItemsList.Count > 0)
            {
                var link = r.LTMoreInfo.Item.ItemsList[0] as Screens.Hyperlink;
                if (link != null)
                {
                    // Two spaces separate the title from the link text.
                    var spacer = new Run() { Text = "  "};
                    txtBlock.Inlines.Add(spacer);

                    item.LearnMoreLink = link.NavigateUri.Trim();
                    var run = new Run();
                    if (link.TextList != null)
                    {
                        // Only the first text entry is used, with HTML entities decoded, so &amp;
                        // becomes &.
                        run.Text = System.Web.HttpUtility.HtmlDecode(link.TextList[0]);
                    }

                    var style = run.TryFindResource("lndtblLearnMoreStyle") as Style;
                    if (style != null)
                    {
                        run.Style = style;
                    }

                    var hyper = new System.Windows.Documents.Hyperlink(run);
                    var hstyle = hyper.TryFindResource("interviewHyperlinkStyle") as Style;
                    if (hstyle != null)
                    {
                        hyper.Style = hstyle;
                    }

                    // Add Commands
                    var binding = new Binding() { Path = new PropertyPath("LearnMoreCommand"), Mode = BindingMode.OneTime, Source = this };
                    // Source is this view model, so the hyperlink invokes LearnMoreCommand
                    // regardless of its DataContext.
                    BindingOperations.SetBinding(hyper, System.Windows.Documents.Hyperlink.CommandProperty, binding);

                    // ExecuteLearnMore reads this prefix back with GetIdString: HyperTo opens a
                    // help topic, AppHelp a help aid, HyperToUrl a browser; link types other than
                    // Help and Url fall back to HyperTo.
                    string type = "HyperTo";
                    if (link.Type == Screens.HyperlinkType.Help)
                    {
                        type = "AppHelp";
                    }
                    else if (link.Type == Screens.HyperlinkType.Url)
                    {
                        type = "HyperToUrl";
                    }
                    
                    // Packs the type and the untrimmed NavigateUri into the single command
                    // parameter.
                    var p = BindHelper.GetParameter(type, link.NavigateUri);
                    hyper.SetValue(System.Windows.Documents.Hyperlink.CommandParameterProperty, p);

                    txtBlock.Inlines.Add(hyper);
                }
            }
        }


        #region Display Styles
        private bool CanExpand(LandingTable lt)
        {
            bool retVal = false;

            // An unspecified Expandable is written back onto lt as expandable, changing the
            // definition as a side effect.
            if (!lt.ExpandableSpecified)
            {
                lt.Expandable = Screens.LandingTableExpandable.expandable;
            }

            // expandable yields true; autocomplete yields true only for the two ExpandAll styles;
            // every other value yields false.
            switch (lt.Expandable)
            {
                case LandingTableExpandable.expandable:
                     retVal = true;
                    break;
                case LandingTableExpandable.autocomplete:
                    switch (lt.Style)
                    {
                        case LandingTableStyle.Single:
                         retVal = false;
                            break;
                        case LandingTableStyle.Verify:
                         retVal = false;
                            break;
                        case LandingTableStyle.ExpandAll:
                         retVal = true;
                            break;
                        case LandingTableStyle.ExpandAllDisplayOnly:
                         retVal = true;
                            break;
                        case LandingTableStyle.AutoHideAll:
                         retVal = false;
                            break;
                    }

                    break;
            }

            return retVal;
        }
        #endregion

        /// <summary>
        /// Test data.
        /// </summary>
        private void DefaultData()
        {
            // Overrides any control id passed to the constructor.
            this.myControlId = 1;
            var converter = new FindImageConverter();
            // Rows fall into groups of six by cnt / 6. Example: cnt 7 is in group 1 with last year
            // $1,035 and this year $1,270; cnt 6 has an empty this-year amount because 6 % 3 == 0.
            for (int cnt = 0; cnt < 20; cnt++)
            {
                int index = cnt / 6;
                string ly = string.Format("{0:$#,###}", 1000 + (cnt * 5));
                string ty = string.Format("{0:$#,###}", 1200 + (cnt * 10));
                if (cnt % 3 == 0)
                {
                    ty = "";
                }

                string t = "Title " + cnt;
                if (cnt == 3)
                {
                    t = "Interest from Seller-Financed Loans";
                }

                // Every fourth item (0, 4, 8, ...) gets the link value Link1, since + 1 appends
                // the digit to the string.
                this.Items.Add(new LandingItem { Index = cnt, GroupTitle = "Group Title " + index, GroupDescription = "Group Description " + index, Title = t, Description = "Description " + cnt, LastYear = ly, ThisYear = ty, ActionText = "Start", LearnMoreLink = cnt % 4 == 0 ? "Link" + 1 : null, ToolTipTextBlock = new Screens.TextBlock(), HasLastYearColumn = true, HasThisYearColumn = true, HasVisitAllInterface = true, ExpandAll = true, IsExpandable = true });
            }

            // Header labels here are set without change notifications.
            this.LastYear = "2007 Amount";
            this.ThisYear = "2008 Amount";
        }

        #region Commands
        /// <summary>
        /// Link command to go to help or other screen
        /// </summary>
        public ICommand LearnMoreCommand
        {
            get
            {
                // Created once and cached, so every binding gets the same command instance.
                if (this.myLearnMoreCommand == null)
                {
                    this.myLearnMoreCommand = new RelayCommand<string>(o =>
                        {
                            this.ExecuteLearnMore(o);
                        });
                }

                return this.myLearnMoreCommand;
            }
        }

        /// <summary>
        /// Excecute the Help action
        /// </summary>
        private void ExecuteLearnMore(string param)
        {
            // The parameter is built by BindHelper.GetParameter in BuildTitleTextBlock; an empty
            // one is ignored.
            if (!string.IsNullOrEmpty(param))
            {
                if (Intuit.Dalvevik.Map.Logger.Instance().IsTraceEnabled())
                {
                    Intuit.Dalvevik.Map.Logger.Instance().Trace(string.Format("Move to hyperlink: {0}", param));
                }

                var id = BindHelper.GetIdString(param);
                var value = BindHelper.GetValue(param);

                // TryResolve lets the link do nothing when no interview presenter is registered.
                var screen = Ioc.TryResolve<Intuit.Dalvevik.Wte.Service.Interview.InterviewPresenter>();
                if (screen == null)
                {
                    return;
                }

                if (id == "HyperTo")
                {
                    screen.ShowHelp(Help.HelpType.Topic, value, true);
                }
                else if (id == "AppHelp")
                {
                    screen.ShowHelp(Help.HelpType.Aid, value, true);
                }
                else if (id == "HyperToUrl")
                {
                    // Failures while looking up or launching the address are logged, not rethrown.
                    try
                    {
                        // A value containing :// is used as the address directly; anything else is
                        // a key looked up in the product URL configuration, where an empty result
                        // means the key is absent.
                        var url = value.Contains("://") ? value : ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, value, string.Empty);
                        if (!string.IsNullOrEmpty(url))
                        {
                            System.Diagnostics.Process.Start(url);
                        }
                        else
                        {
                            Logger.Instance().Error("HyperToUrl: Missing key in url.config; " + value);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Logger.Instance().Error("ExecuteHyperlink help - failed to Launch Browser Window: ");
                        Logger.Instance().Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Command to handle the table 'Visit' request
        /// </summary>
        public ICommand VisitCommand
        {
            get
            {
                if (this.myVisitCommand == null)
                {
                    this.myVisitCommand = new RelayCommand<int>(o =>
                    {
                        this.ExecuteVisit(o);
                    });
                }

                return this.myVisitCommand;
            }
        }

        /// <summary>
        /// Execute the visit of a table row
        /// </summary>
        private void ExecuteVisit(int index)
        {
            // Passes the control id along with the row index so the interview knows which table
            // the click came from.
            Ioc.Resolve<IInterview>().LandingTableVisit(this.myControlId, index);
            if (Intuit.Dalvevik.Map.Logger.Instance().IsTraceEnabled())
            {
                Intuit.Dalvevik.Map.Logger.Instance().Trace(string.Format("Visit Command: {0}", index));
            }
        }

        /// <summary>
        /// Command to handle the amount link click
        /// </summary>
        public ICommand AmountLinkCommand
        {
            get
            {
                if (this.myAmountLinkCommand == null)
                {
                    this.myAmountLinkCommand = new RelayCommand<Screens.TextBlock>(o =>
                    {
                        ExecuteAmountLink(o);
                    });
                }

                return this.myAmountLinkCommand;
            }
        }

        /// <summary>
        /// Show the amount details dialog
        /// </summary>
        private void ExecuteAmountLink(Screens.TextBlock tb)
        {
            // Builds the amount details window from the row's text block and shows it with
            // ShowDialog.
            var window = new Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.LandingTableAmount(tb);
            window.ShowDialog();
        }
        #endregion

        #region UI Binding properties
        /// <summary>
        /// Gets a list of items to bind to.
        /// </summary>
        public List<LandingItem> Items
        {
            get { return this._Items; }
        }

        /// <summary>
        /// Gets or sets last year's amount label.
        /// </summary>
        public string LastYear
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets 2nd year amount label.
        /// </summary>
        public string ThisYear
        {
            get;
            set;
        }

        /// <summary>
        /// Flags whether items can expand into subitems or not.
        /// </summary>
        public bool IsExpandable
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flags whether LastYear Amount column is visible.
        /// </summary>
        public bool HasLastYearColumn
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flags whether ThisYear Amount column is visible.
        /// </summary>
        public bool HasThisYearColumn
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flags whether display has visit all interface.
        /// </summary>
        public bool HasVisitAllInterface
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flags whether the display as a whole is expanded or not.
        /// </summary>
        public bool ExpandAll
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether show LastYear Amount header text.
        /// </summary>
        public bool DisplayLastYearColumnHeader
        {
            get
            {
                // The header shows only in non-expandable tables; the setter ignores assignments.
                return this.HasLastYearColumn && (this.IsExpandable == false);
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show ThisYear Amount header text.
        /// </summary>
        public bool DisplayThisYearColumnHeader
        {
            get
            {
                return this.HasThisYearColumn && (this.IsExpandable == false);
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets size of write space for the description.
        /// </summary>
        public System.Windows.Thickness TitleMargin { get; set; }
        #endregion
    }
}
