// Stand-in for Infragistics.Win's value-list items, font data, alignments and drop-down styles that the editors and toolbars use.
using System.Drawing;

namespace Infragistics.Win
{
    public enum DropDownStyle
    {
        Default,
        DropDown,
        DropDownList
    }

    public enum TextPlacement
    {
        Default,
        BelowImage,
        LastColumn,
        RightOfImage
    }

    public enum HAlign
    {
        Default,
        Left,
        Center,
        Right
    }

    public enum VAlign
    {
        Default,
        Top,
        Middle,
        Bottom
    }

    /// <summary>An item of a value list: the value kept and the text shown.</summary>
    public class ValueListItem
    {
        public ValueListItem()
        {
        }

        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            DisplayText = displayText;
        }

        public object DataValue { get; set; }
        public string DisplayText { get; set; }

        public override string ToString()
        {
            return DisplayText ?? (DataValue == null ? string.Empty : DataValue.ToString());
        }
    }

    /// <summary>The font of an appearance; unset parts keep the control's font.</summary>
    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }
        public DefaultableBoolean Underline { get; set; }
        public string Name { get; set; }
        public float SizeInPoints { get; set; }

        public string BoldAsString
        {
            get { return Bold.ToString(); }
            set { Bold = ParseBoolean(value); }
        }

        public string UnderlineAsString
        {
            get { return Underline.ToString(); }
            set { Underline = ParseBoolean(value); }
        }

        /// <summary>The font given when this data is laid over <paramref name="font"/>.</summary>
        public Font ApplyTo(Font font)
        {
            if (Bold == DefaultableBoolean.Default && Underline == DefaultableBoolean.Default && Name == null && SizeInPoints <= 0)
            {
                return font;
            }

            FontStyle style = font.Style;
            style = Bold == DefaultableBoolean.True ? style | FontStyle.Bold : Bold == DefaultableBoolean.False ? style & ~FontStyle.Bold : style;
            style = Underline == DefaultableBoolean.True ? style | FontStyle.Underline : Underline == DefaultableBoolean.False ? style & ~FontStyle.Underline : style;
            return new Font(Name ?? font.FontFamily.Name, SizeInPoints > 0 ? SizeInPoints : font.SizeInPoints, style);
        }

        private static DefaultableBoolean ParseBoolean(string value)
        {
            bool b;
            return bool.TryParse(value, out b) ? (b ? DefaultableBoolean.True : DefaultableBoolean.False) : DefaultableBoolean.Default;
        }
    }
}
