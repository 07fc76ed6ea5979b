using System.Windows.Media.Imaging;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// One row of a landing table as the table shows it: its group, its title and amounts, its
    /// status and the action its button offers.
    /// </summary>
    public class LandingItem
    {
        /// <summary>The status of a row; the values follow the screen's LandingTableRowStatus.</summary>
        public enum RowStatusType
        {
            None,
            Complete,
            MissingInfo,
            InProgress
        }

        public int Index { get; set; }
        public int GroupIndex { get; set; }
        public string GroupTitle { get; set; }
        public string GroupDescription { get; set; }
        public BitmapImage GroupIcon { get; set; }
        public string Title { get; set; }
        public object TitleObject { get; set; }
        public string Description { get; set; }
        public string LastYear { get; set; }
        public string ThisYear { get; set; }
        public Screens.TextBlock ToolTipTextBlock { get; set; }
        public string ActionText { get; set; }
        public string ActionTextGroup { get; set; }
        public string LearnMoreLink { get; set; }
        public RowStatusType RowStatus { get; set; }
        public bool HasBeenVisited { get; set; }
        public bool HasLastYearColumn { get; set; }
        public bool HasThisYearColumn { get; set; }
        public bool HasVisitAllInterface { get; set; }
        public bool ExpandAll { get; set; }
        public bool IsExpandable { get; set; }
    }
}
