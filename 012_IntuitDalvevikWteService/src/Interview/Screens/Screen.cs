using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    /// <summary>How a screen is shown: painted from its grid, EasyStep, or a hosted user control.</summary>
    public enum ScreenUIType
    {
        Default,
        EasyStep,
        UserControl
    }

    /// <summary>
    /// One interview screen as the engine describes it: title, the grid of controls, the engine
    /// buttons, and for EasyStep the conditions (If on the title, If1 on the subtitle, If2 on the
    /// buttons) and the init function.
    /// </summary>
    [XmlRoot("Screen")]
    public class Screen
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string TitleGraphic { get; set; }
        public bool HasTitleGraphic { get; set; }
        public Grid Grid { get; set; }
        public EngineButtons EngineButtons { get; set; }
        public If If { get; set; }
        public If If1 { get; set; }
        public If If2 { get; set; }

        [XmlAttribute]
        public ScreenUIType UIType { get; set; }
        [XmlAttribute]
        public string Initialization { get; set; }
        [XmlAttribute]
        public int InterviewVersion { get; set; }
        [XmlAttribute]
        public int Width { get; set; }
        [XmlAttribute]
        public ScreenPageSize PageSize { get; set; }
        [XmlAttribute]
        public bool SuppressHistory { get; set; }
        [XmlAttribute]
        public bool HasGenericButton { get; set; }
        [XmlAttribute]
        public ScreenFormDisplayState FormDisplayState { get; set; }

        /// <summary>For a user control screen: the control's type, its assembly and its XAML attributes.</summary>
        [XmlAttribute]
        public string ControlHost { get; set; }
        [XmlAttribute]
        public string Assembly { get; set; }
        [XmlAttribute]
        public string ControlProperties { get; set; }

        public ScreenFormContext FormContext { get; set; }
    }

    /// <summary>How the form of a screen shows beside it: not at all, docked beside the interview, or inside the screen.</summary>
    public enum ScreenFormDisplayState
    {
        None,
        Docked,
        Inline
    }

    /// <summary>The form a screen belongs to.</summary>
    public class ScreenFormContext
    {
        [XmlAttribute]
        public string Address { get; set; }
        [XmlAttribute]
        public string ShortName { get; set; }
    }

    /// <summary>Height class of a screen.</summary>
    public enum ScreenPageSize
    {
        Default,
        Small,
        DblSmall,
        Medium,
        Large
    }

    /// <summary>Where an engine button stands.</summary>
    public enum EngineButtonHAlign
    {
        RIGHT,
        LEFT,
        CENTER
    }

    /// <summary>Horizontal alignment of a cell's content.</summary>
    public enum CellHAlign
    {
        Left,
        Center,
        Right,
        LEFT,
        CENTER,
        RIGHT
    }

    /// <summary>Vertical alignment of a cell's content.</summary>
    public enum CellVAlign
    {
        Top,
        Middle,
        Bottom,
        Fill
    }

    /// <summary>A grid of cells.</summary>
    public class Grid : ScreenItems
    {
        [XmlAttribute]
        public int Width { get; set; }
    }

    /// <summary>One cell of a grid, holding one control (or a condition or a nested grid).</summary>
    public class Cell : ScreenItems
    {
        [XmlAttribute]
        public int Row { get; set; }
        [XmlAttribute]
        public int Col { get; set; }
        [XmlAttribute]
        public int Span { get; set; }
        [XmlAttribute]
        public int Width { get; set; }
        [XmlAttribute]
        public CellHAlign HAlign { get; set; }
        [XmlAttribute]
        public CellVAlign VAlign { get; set; }
    }

    /// <summary>A condition: the first item when it holds, else the Else that follows.</summary>
    public class If : ScreenItems
    {
        [XmlAttribute]
        public string Condition { get; set; }
        [XmlAttribute]
        public int Index { get; set; }
    }

    /// <summary>What an If yields when its condition does not hold.</summary>
    public class Else : ScreenItems
    {
    }

    /// <summary>The engine buttons of a screen.</summary>
    public enum EngineButtonType
    {
        NEXT,
        BACK,
        Back,
        SKIP,
        EASY_STEP,
        EASY_STEP_BACK,
        GENERIC_BUTTON,
        HIGHLIGHT_BUTTON,
        PRINT_VERSION
    }

    public class EngineButtons
    {
        [XmlElement("EngineButton")]
        public List<EngineButton> EngineButtonList { get; set; } = new List<EngineButton>();

        [XmlIgnore]
        public EngineButton[] EngineButton
        {
            get { return EngineButtonList.ToArray(); }
        }
    }

    public class EngineButton
    {
        [XmlAttribute]
        public string Id { get; set; }
        [XmlAttribute]
        public int ControlId { get; set; }
        [XmlAttribute]
        public EngineButtonType Type { get; set; }
        [XmlAttribute]
        public EngineButtonHAlign HAlign { get; set; }
        [XmlElement("Text")]
        public List<string> TextList { get; set; } = new List<string>();
    }
}
