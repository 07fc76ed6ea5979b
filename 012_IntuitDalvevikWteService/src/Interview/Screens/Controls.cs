using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    /// <summary>A screen control the engine keeps a value for.</summary>
    public abstract class EngineControl
    {
        /// <summary>Name of the control in the screen; painted controls are named after it.</summary>
        [XmlAttribute]
        public string ControlId { get; set; }

        [XmlIgnore]
        public bool HasControlId
        {
            get { return !string.IsNullOrEmpty(ControlId); }
        }

        /// <summary>Id of the control in the engine, used to read and push its value.</summary>
        [XmlAttribute]
        public int CoreControlId { get; set; }

        /// <summary>Field of the form the control edits.</summary>
        [XmlAttribute]
        public string Field { get; set; }
    }

    /// <summary>Text made of runs, line breaks and hyperlinks.</summary>
    public class TextBlock
    {
        [XmlElement("Run", typeof(Run))]
        [XmlElement("LineBreak", typeof(LineBreak))]
        [XmlElement("Hyperlink", typeof(Hyperlink))]
        public List<object> ItemsList { get; set; } = new List<object>();

        /// <summary>The same runs, line breaks and hyperlinks as ItemsList.</summary>
        [XmlIgnore]
        public object[] Items
        {
            get { return ItemsList.ToArray(); }
        }

        [XmlAttribute]
        public string Style { get; set; }
    }

    public class Run
    {
        [XmlAttribute]
        public string Style { get; set; }

        [XmlText]
        public string Text { get; set; }

        [XmlIgnore]
        public List<string> TextList
        {
            get { return new List<string> { Text }; }
        }
    }

    public class LineBreak
    {
    }

    /// <summary>What a hyperlink opens.</summary>
    public enum HyperlinkType
    {
        Url,
        Help,
        WEB,
        TAXHELP,
        APPHELP,
        BUTTON
    }

    public class Hyperlink
    {
        [XmlAttribute]
        public HyperlinkType Type { get; set; }
        /// <summary>Where the link goes.</summary>
        [XmlAttribute]
        public string NavigateUri { get; set; }
        [XmlAttribute]
        public string Style { get; set; }
        [XmlElement("Text")]
        public List<string> TextList { get; set; } = new List<string>();
    }

    /// <summary>What a text box takes.</summary>
    public enum TextBoxType
    {
        Unknown,
        plain,
        number,
        currency,
        date,
        ssn,
        DATE
    }

    public class TextBox : EngineControl
    {
        [XmlAttribute]
        public TextBoxType Type { get; set; }
        [XmlAttribute]
        public int MaxChars { get; set; }
        [XmlAttribute]
        public int NumChars { get; set; }
        [XmlAttribute]
        public bool ReadOnly { get; set; }
        [XmlAttribute]
        public string EditDescriptor { get; set; }
    }

    public class Spacer
    {
        [XmlAttribute]
        public int Width { get; set; }
        [XmlAttribute]
        public int Height { get; set; }
    }

    public class Image
    {
        [XmlAttribute]
        public string Source { get; set; }
    }

    public class CheckBox : EngineControl
    {
        public TextBlock TextBlock { get; set; }
    }

    public class RadioButton : EngineControl
    {
        [XmlAttribute]
        public string GroupId { get; set; }
        [XmlAttribute]
        public string GroupName { get; set; }
        public TextBlock TextBlock { get; set; }
    }

    /// <summary>How the buttons of a radio group are laid out.</summary>
    public enum RadioGroupOrientation
    {
        Vertical,
        Horizontal
    }

    public class RadioGroup
    {
        /// <summary>Name of the group in the screen; its buttons are named after it.</summary>
        [XmlAttribute]
        public string ControlId { get; set; }

        [XmlIgnore]
        public bool HasControlId
        {
            get { return !string.IsNullOrEmpty(ControlId); }
        }


        [XmlAttribute]
        public RadioGroupOrientation Orientation { get; set; }
        [XmlElement("RadioButton")]
        public List<RadioButton> RadioButtonList { get; set; } = new List<RadioButton>();
    }

    /// <summary>Cells that open and close together.</summary>
    public class TogglePanel : EngineControl
    {
        /// <summary>How Condition is compared with the control's value ("Equal", ...).</summary>
        [XmlAttribute]
        public string EvalType { get; set; }
        [XmlAttribute]
        public int Condition { get; set; }

        [XmlElement("Cell")]
        public List<Cell> CellList { get; set; } = new List<Cell>();
    }

    public class Button : EngineControl
    {
        [XmlElement("Text")]
        public List<string> TextList { get; set; } = new List<string>();
    }

    public class DynamicLookupTable : EngineControl
    {
    }

    /// <summary>A list of records in columns, kept by the engine.</summary>
    public class MultiColumnUI : EngineControl
    {
        [XmlElement("Row")]
        public List<string> RowList { get; set; } = new List<string>();
        /// <summary>The records hold personal data.</summary>
        [XmlAttribute]
        public bool HasPII { get; set; }
    }

    /// <summary>Whether the groups of a landing table open and close.</summary>
    public enum LandingTableExpandable
    {
        expandable,
        autocomplete,
        fixedopen
    }

    public enum LandingTableStyle
    {
        Single,
        Verify,
        ExpandAll,
        ExpandAllDisplayOnly,
        AutoHideAll
    }

    public enum LandingTableVisitAll
    {
        Hidden,
        Shown
    }

    /// <summary>The status of a landing table row (see LandingItem.RowStatusType).</summary>
    public enum LandingTableRowStatus
    {
        None,
        Complete,
        MissingInfo,
        InProgress
    }

    /// <summary>A table of topics, each row with last and this year's amounts, grouped under title rows.</summary>
    public class LandingTable : EngineControl
    {
        [XmlAttribute]
        public LandingTableExpandable Expandable { get; set; }
        [XmlIgnore]
        public bool ExpandableSpecified { get; set; }
        [XmlAttribute]
        public LandingTableStyle Style { get; set; }
        [XmlAttribute]
        public bool HasLastYearColumn { get; set; }
        [XmlIgnore]
        public bool HasLastYearColumnSpecified { get; set; }
        [XmlAttribute]
        public bool HasCurrentYearColumn { get; set; }
        [XmlIgnore]
        public bool HasCurrentYearColumnSpecified { get; set; }
        [XmlAttribute]
        public LandingTableVisitAll VisitAll { get; set; }
        [XmlIgnore]
        public bool VisitAllSpecified { get; set; }
        [XmlElement("Row")]
        public List<LandingTableRow> RowsList { get; set; } = new List<LandingTableRow>();
    }

    public class LandingTableRow
    {
        [XmlAttribute]
        public bool IsTitleTopic { get; set; }
        [XmlAttribute]
        public string Title { get; set; } = string.Empty;
        [XmlAttribute]
        public string Description { get; set; } = string.Empty;
        [XmlAttribute]
        public string GraphicId { get; set; } = string.Empty;
        [XmlAttribute]
        public bool HasBeenVisited { get; set; }
        [XmlAttribute]
        public string LYAmount { get; set; } = string.Empty;
        [XmlAttribute]
        public string CYAmount { get; set; } = string.Empty;
        [XmlAttribute]
        public LandingTableRowStatus RowStatus { get; set; }
        [XmlAttribute]
        public string ButtonActionSpecificTopic { get; set; }
        public TextBlock TextBlock { get; set; }
        public LandingTableMoreInfo LTMoreInfo { get; set; } = new LandingTableMoreInfo();
    }

    /// <summary>The learn-more link of a landing table row.</summary>
    public class LandingTableMoreInfo
    {
        public LandingTableMoreInfoItem Item { get; set; } = new LandingTableMoreInfoItem();
    }

    public class LandingTableMoreInfoItem
    {
        [XmlElement("Hyperlink", typeof(Hyperlink))]
        public List<object> ItemsList { get; set; } = new List<object>();
    }

    /// <summary>A drop-down of choices; the engine keeps the selected index.</summary>
    public class Popup : EngineControl
    {
        [XmlElement("Item")]
        public List<string> ItemList { get; set; } = new List<string>();
    }

    /// <summary>The choices of a popup, shown as a list.</summary>
    public class ListBox : Popup
    {
    }

    public class FIListControl : EngineControl
    {
        [XmlAttribute]
        public int Height { get; set; }
        /// <summary>The import source listed (ImportSourceType).</summary>
        [XmlAttribute]
        public int SourceFilter { get; set; }
        [XmlAttribute]
        public string ImportableList { get; set; }
    }

    /// <summary>Kinds of chart.</summary>
    public enum ChartType
    {
        COLUMN,
        Column,
        PIE,
        BarChart
    }

    public class Chart : EngineControl
    {
        [XmlAttribute]
        public ChartType ChartType { get; set; }
        /// <summary>Width as a percentage of the chart area; 0 for the default.</summary>
        [XmlAttribute]
        public int Width { get; set; }
        /// <summary>Height as a percentage of the width; 0 for square.</summary>
        [XmlAttribute]
        public int Aspect { get; set; }
        /// <summary>Name of the colours of the series (ChartColorSchemes).</summary>
        [XmlAttribute]
        public string ColorScheme { get; set; }
        [XmlAttribute]
        public int NumSeries { get; set; }
        [XmlElement("IntvSeries")]
        public List<ChartIntvSeries> IntvSeriesList { get; set; } = new List<ChartIntvSeries>();

        [XmlIgnore]
        public bool HasData
        {
            get { return IntvSeriesList.Exists(s => s.SeriesDataList.Count > 0); }
        }
    }

    /// <summary>One series of a chart: its description and values.</summary>
    public class ChartIntvSeries
    {
        [XmlAttribute]
        public string Description { get; set; }
        [XmlAttribute]
        public int NumSeries { get; set; }
        [XmlElement("SeriesData")]
        public List<SeriesData> SeriesDataList { get; set; } = new List<SeriesData>();
    }

    public class SeriesData
    {
        [XmlAttribute]
        public int Value { get; set; }
    }

    public class Legend : EngineControl
    {
        [XmlAttribute]
        public string ColorScheme { get; set; }
        [XmlAttribute]
        public int NumCategories { get; set; }
        [XmlElement("Category")]
        public List<LegendCategory> CategoriesList { get; set; } = new List<LegendCategory>();
    }

    /// <summary>One entry of a legend.</summary>
    public class LegendCategory
    {
        [XmlAttribute]
        public string Description { get; set; }
    }

    public class MoreInfo
    {
        [XmlText]
        public string Text { get; set; }
    }

    /// <summary>Bullet of a bulleted list.</summary>
    public enum BListMarkerStyle
    {
        disc,
        dash,
        redcircle
    }

    /// <summary>A bulleted list.</summary>
    public class BList
    {
        [XmlAttribute]
        public BListMarkerStyle MarkerStyle { get; set; }
        [XmlAttribute]
        public int MarkerOffset { get; set; }
        [XmlAttribute]
        public int LineHeight { get; set; }
        [XmlElement("ListItem")]
        public List<ListItem> ListItemList { get; set; } = new List<ListItem>();
    }

    public class ListItem
    {
        public TextBlock TextBlock { get; set; }
    }

    /// <summary>Web content hosted in a screen.</summary>
    public class ExternalContent
    {
        [XmlAttribute]
        public string FileName { get; set; }
        [XmlAttribute]
        public string SystemName { get; set; }
        /// <summary>What the content is played with (name and value pairs of the screen).</summary>
        [XmlIgnore]
        public Dictionary<string, string> NameValuePair { get; set; } = new Dictionary<string, string>();
    }

    public class Separator
    {
        [XmlAttribute]
        public string Style { get; set; }
        [XmlAttribute]
        public int Width { get; set; }
    }

    public class HelpSummary
    {
        [XmlText]
        public string Text { get; set; }
    }
}
