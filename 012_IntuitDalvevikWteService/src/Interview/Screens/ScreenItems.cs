/*
 * Keeps the ordered child elements of a screen node, such as controls, cells, nested grids and
 * conditions, for XmlSerializer to read and write as mixed content. Items and ItemsList share one
 * backing list, so either property sees what the other changed.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    /// <summary>
    /// An element of an interview screen that holds other elements in order (a grid, a cell, a
    /// condition). Items is the serialized form; ItemsList is the same content, changeable in place.
    /// </summary>
    public abstract class ScreenItems
    {
        /// <summary>
        /// Starts empty, so ItemsList is never null, even before any deserialization.
        /// </summary>
        private List<object> myItems = new List<object>();

        /// <summary>
        /// Each attribute pairs an element name with a type, which keeps the kind and order of
        /// mixed children through a read and write; "string" children come back as plain strings.
        /// </summary>
        [XmlElement("Grid", typeof(Grid))]
        [XmlElement("Cell", typeof(Cell))]
        [XmlElement("If", typeof(If))]
        [XmlElement("Else", typeof(Else))]
        [XmlElement("TextBlock", typeof(TextBlock))]
        [XmlElement("TextBox", typeof(TextBox))]
        [XmlElement("Spacer", typeof(Spacer))]
        [XmlElement("Image", typeof(Image))]
        [XmlElement("CheckBox", typeof(CheckBox))]
        [XmlElement("RadioButton", typeof(RadioButton))]
        [XmlElement("RadioGroup", typeof(RadioGroup))]
        [XmlElement("TogglePanel", typeof(TogglePanel))]
        [XmlElement("Button", typeof(Button))]
        [XmlElement("DynamicLookupTable", typeof(DynamicLookupTable))]
        [XmlElement("MultiColumnUI", typeof(MultiColumnUI))]
        [XmlElement("Chart", typeof(Chart))]
        [XmlElement("Legend", typeof(Legend))]
        [XmlElement("Popup", typeof(Popup))]
        [XmlElement("ListBox", typeof(ListBox))]
        [XmlElement("MoreInfo", typeof(MoreInfo))]
        [XmlElement("BList", typeof(BList))]
        [XmlElement("FIListControl", typeof(FIListControl))]
        [XmlElement("ExternalContent", typeof(ExternalContent))]
        [XmlElement("Separator", typeof(Separator))]
        [XmlElement("HelpSummary", typeof(HelpSummary))]
        [XmlElement("LandingTable", typeof(LandingTable))]
        [XmlElement("EngineButtons", typeof(EngineButtons))]
        [XmlElement("string", typeof(string))]
        public object[] Items
        {
            // Returns a fresh copy, so writing into the returned array leaves the list unchanged.
            get { return myItems.ToArray(); }
            // A null array gives an empty list; any other array is copied, so later changes to the
            // caller's array are not seen.
            set { myItems = value == null ? new List<object>() : new List<object>(value); }
        }

        [XmlIgnore]
        public List<object> ItemsList
        {
            // Returns the live list itself, so adding or removing here shows in the next Items
            // read.
            get { return myItems; }
        }
    }
}
