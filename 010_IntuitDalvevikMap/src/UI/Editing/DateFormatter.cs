/*
 * Turns a descriptor string into a normalized date mask (month/day/year, month/day, month/year or
 * year only) and then filters each keystroke and key press in a TextBox against that mask.
 * ParseDescriptor runs first and sets SimpleMask, SimpleMaskDisplay, Expression, the delimiter and
 * the subtype, which every later method reads. ProcessText accepts or rejects typed characters and
 * auto-inserts delimiters and leading zeros. ProcessKey handles the +, - and T shortcuts, and
 * ValidateEntry checks the finished text against a list of accepted layouts. A descriptor starting
 * with '~' makes the field taintable, which lets non-date text such as "Various" through without
 * date validation.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.Map.Resources;

namespace Intuit.Dalvevik.Map.UI.Editing
{
    public class DateFormatter : Formatter
    {
        #region Interal Values
        protected DateTime myDateTime;
        /// <summary>
        /// The first non-letter character found in the descriptor, or '/' when a multi-part mask
        /// has none; the year subtype leaves it at '\0'.
        /// </summary>
        char myDelimeter = new char();
        /// <summary>
        /// How many delimiters a complete entry may hold. It is the count of characters in the
        /// descriptor that are not M, D or Y, or a default of 2 or 1 when that count is zero.
        /// </summary>
        int myMaxDelimCount = 0;
        #endregion

        /// <summary>
        /// Chosen in ParseDescriptor from which of the letters M, d and y the lowered descriptor
        /// contains.
        /// </summary>
        enum DateFormatterSubType { monthDayYear, monthDay, monthYear, year };

        public DateFormatter(TextBox tb, string descriptor)
            : base(tb, descriptor)
        { }

        #region Private

        DateFormatterSubType DateSubType { get; set; }

        [Localizable(false)]
        protected override void ParseDescriptor(string descriptor)
        {
            // A leading '~' only turns on Taintable and is stripped before the mask is parsed.
            if (descriptor.Length > 0 && descriptor[0] == 0x7E)
            {  // '~' char
                Taintable = true;
                descriptor = descriptor.Remove(0, 1);
            }

            StringBuilder sb = new StringBuilder();

            if (descriptor.Length == 0)
            {
                descriptor = "MM/dd/yyyy";
            }

            // Lowering and then upper-casing every m makes "mm", "MM" and "Mm" all mean month, so
            // d and y are always lower case after this step.
            SimpleMask = descriptor.ToLower();
            SimpleMask = SimpleMask.Replace("m", "M");
            SimpleMaskDisplay = SimpleMask;
            // Every character that is not a date letter counts as a delimiter, for example
            // "MM-dd-yy" gives "--", which makes the count 2 and the delimiter '-'.
            string delims = Regex.Replace(descriptor, @"[MmDdYy]", "");

            myMaxDelimCount = delims.Length;
            if (myMaxDelimCount > 0)
            {
                myDelimeter = delims[0];
            }

            // Any mask with d but without all three letters falls to monthDay, and a mask with
            // neither d nor M becomes year. Whatever the descriptor's widths, the mask is rebuilt
            // with two-digit month and day and a four-digit year, so "m/d/yy" becomes
            // "MM/dd/yyyy".
            if ((SimpleMask.IndexOf('M') >= 0) && (SimpleMask.IndexOf('d') >= 0) && (SimpleMask.IndexOf('y') >= 0))
            {   // mm+/dd+/yyyy+ = special
                DateSubType = DateFormatterSubType.monthDayYear;
                if (myMaxDelimCount == 0)
                {
                    myDelimeter = '/';
                    myMaxDelimCount = 2;
                }
                SimpleMask = "MM" + myDelimeter + "dd" + myDelimeter + "yyyy";
            }
            else if (SimpleMask.IndexOf('d') >= 0)
            {   // mm+/dd+ - onlyMonthDay
                DateSubType = DateFormatterSubType.monthDay;
                if (myMaxDelimCount == 0)
                {
                    myDelimeter = '/';
                    myMaxDelimCount = 1;
                }
                SimpleMask = "MM" + myDelimeter + "dd";
            }
            else if (SimpleMask.IndexOf('M') < 0)
            {
                DateSubType = DateFormatterSubType.year;
                SimpleMask = "yyyy";
            }
            else
            {   // mm+/yyyy - onlyMonthYear
                DateSubType = DateFormatterSubType.monthYear;
                if (myMaxDelimCount == 0)
                {
                    myDelimeter = '/';
                    myMaxDelimCount = 1;
                }
                SimpleMask = "MM" + myDelimeter + "yyyy";
            }

            // Expression is a one-character class of digits plus the delimiter; ProcessText and
            // Tainted test single characters against it.
            sb.Append("[0-9" + myDelimeter + "]");

            Expression = sb.ToString();
        }

        protected override void GotFocus()
        {
            myTextBox.SelectAll();
        }

        [Localizable(false)]
        protected override EditValidationResult ValidateEntry()
        {
            EditValidationResult result = EditValidationResult.kEVRValid;

            // An empty field always validates, so emptiness is never reported as a bad date.
            if (myTextBox.Text.Length == 0)
            {
                return result;
            }

            // Taintable non-date text is never rejected. If it still parses as a US-style date, it
            // is rewritten in SimpleMask form; otherwise it is left as typed.
            if (Tainted)
            {
                DateTime dt;
                string text = myTextBox.Text.Trim();
                if (DateTime.TryParse(myTextBox.Text.Trim(), CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out dt))
                {
                    string formatted = dt.Date.ToString(SimpleMask);
                    if (!formatted.Equals("") && !text.Equals(formatted)) 
                       myTextBox.Text = formatted;

                }

                return result;
            }

            bool invalidDate = false;

            string[] simpleMasks;

            // Beyond the normalized mask and the lowered descriptor, shorter alternate layouts are
            // accepted, so "3/7/24" passes the month/day/year list through "M/d/yy".
            if (DateSubType == DateFormatterSubType.year) 
                simpleMasks = new string[] { SimpleMask, SimpleMaskDisplay, "yy", "y"};
            else if (DateSubType == DateFormatterSubType.monthDayYear)
            {
                simpleMasks = new string[] {SimpleMask, SimpleMaskDisplay, "MM/dd/yy", "MM/dd/y",
                                            "M/dd/yyyy", "M/dd/yy", "M/dd/y",
                                            "MM/d/yyyy", "MM/d/yy", "MM/d/y",
                                            "M/d/yyyy", "M/d/yy", "M/d/y",
                                            "MMddyyyy", "MM-dd-yy"};
            }
            else if (DateSubType == DateFormatterSubType.monthDay)
            {
                simpleMasks = new string[] {SimpleMask, SimpleMaskDisplay, 
                                        "M/dd", "M/d", "MM/d"};
            }
            else
            {

                simpleMasks = new string[] {SimpleMask, SimpleMaskDisplay,
                                        "MM/yy", "MM/y", "M/yyyy", "M/yy", "M/y"};
            }

            DateTime dateValue;
            // Parsing is exact and culture-invariant, so any text that matches none of the layouts
            // in simpleMasks becomes kEVRBadDate.
            if (!DateTime.TryParseExact(myTextBox.Text, simpleMasks, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateValue))
            {
                invalidDate = true;
            }
            else
            {
                invalidDate = false;
            }

            if (invalidDate)
                result = EditValidationResult.kEVRBadDate;

            return result;
        }

        protected override string GetValidationErrorString(EditValidationResult evResult)
        {
            string errStr = string.Empty;

            // A bad date gets a subtype-specific example message built from the resource format
            // strings, and kEVRCantRepresent gets a typing instruction. Any other result yields an
            // empty string.
            if (evResult == EditValidationResult.kEVRBadDate)
            {
                if (DateSubType == DateFormatterSubType.monthDayYear) errStr = string.Format(CS_Resource.Date_Format_Example_MMDDYY, "2023", "2023");
                else if (DateSubType == DateFormatterSubType.monthDay) errStr = CS_Resource.Date_Format_Example_MMDD;
                else if (DateSubType == DateFormatterSubType.monthYear) errStr = string.Format(CS_Resource.Date_Format_Example_MMYY, "2023", "2023");
                else errStr = string.Format(CS_Resource.Date_Format_Example_YY, "2023", "23", "2023");
            }
            else if (evResult == EditValidationResult.kEVRCantRepresent)
            {
                if (DateSubType == DateFormatterSubType.monthDayYear) errStr = CS_Resource.Type_in_a_date_as_mm_dd_yyyy;
                else if (DateSubType == DateFormatterSubType.monthDay) errStr = CS_Resource.Type_in_a_month_and_day_as_mm_dd;
                else if (DateSubType == DateFormatterSubType.monthYear) errStr = CS_Resource.Type_in_a_month_and_year_as_mm_yyyy;
                else errStr = CS_Resource.Type_in_a_year_as_yy_or_yyyy;
            }

            return errStr;
        }

        [Localizable(false)]
        protected override bool ProcessText(ref string textInput)
        {
            // sanity check
            bool taintedAndAllSelected = Tainted;
            // This flag ends up true only when the text is tainted and the selection does not
            // cover all of it. Input is then let through unchecked, so tainted text can still be
            // edited in place.
            taintedAndAllSelected = (myTextBox.SelectionLength == myTextBox.Text.Length ? false : taintedAndAllSelected);
            if (taintedAndAllSelected)
            {  // got to accept the change
                return true;
            }
            // A full-length entry takes no more characters unless some text is selected to be
            // replaced.
            if (myTextBox.Text.Length >= SimpleMask.Length)
            {
                if (myTextBox.SelectionLength == 0) return false;
            }
            // A delimiter is refused once the text already holds the maximum number of delimiters.
            if (textInput[0] == myDelimeter && Regex.Matches(myTextBox.Text, "[" + myDelimeter + "]").Count == myMaxDelimCount)
            {
                return false;
            }

            // allowed to add char
            bool textInputAllowed = false;
            bool validChar = Regex.IsMatch(textInput, Expression);
            int insertPoint = myTextBox.CaretIndex;

            // A caret at or past the end of the mask has no mask position to check against, so
            // input is refused.
            if (insertPoint >= SimpleMask.Length) return false;
            
            // make more user friendly by auto-inserting / and leading 0s where needed
            if (((SimpleMask[insertPoint] == myDelimeter) && (textInput[0] == myDelimeter))
                || ((SimpleMask[insertPoint] != myDelimeter) && (textInput[0] != myDelimeter) && validChar))
            {
                // A direct match is either a delimiter typed where the mask has one, or a digit
                // typed where the mask expects a digit.
                textInputAllowed = true;
            }
            else if (textInput[0] == myDelimeter)
            {
                // A delimiter typed inside a month or day field that is one character short of its
                // delimiter pads the field. For example, with "3" typed in "MM/dd/yyyy" and the
                // caret at 1, index becomes 0 and one zero is added there, giving "03" before the
                // '/' is accepted. No padding happens after a lone '0'.
                if (((SimpleMask[insertPoint] == 'M') || (SimpleMask[insertPoint] == 'd'))
                    && (insertPoint > 0)                    
                    && (myTextBox.Text[insertPoint - 1] != '0')
                    && ((insertPoint < (SimpleMask.Length - 1)) && (SimpleMask[insertPoint + 1] == myDelimeter))
                    )
                {
                    // Finds the start of the current field: the position just after the nearest
                    // delimiter at or before the caret, or 0 when there is none.
                    int index = myTextBox.Text.LastIndexOf(myDelimeter, (insertPoint >= myTextBox.Text.Length ? insertPoint - 1 : insertPoint)) + 1;
                    string zeros = String.Empty;
                    // Adds one zero for each mask position between the caret and the next
                    // delimiter.
                    do
                    {
                        zeros += "0";
                        ++insertPoint;
                    }
                    while (SimpleMask[insertPoint] != myDelimeter);
                    AddText(zeros, index);
                    textInputAllowed = true;
                }

            } 
            else if (validChar)
            {
                string delim = myDelimeter.ToString();
                // A digit typed where the mask expects a delimiter first feeds the delimiter
                // through ProcessText. If that is accepted, the delimiter is added and the digit
                // is processed again, so typing "125" yields "12/5".
                if (ProcessText(ref delim))
                {
                    AddText(delim);
                    textInputAllowed = ProcessText(ref textInput);
                }
            }
            else if (Taintable)
            {
                // Invalid characters in a taintable field are always accepted. A "v" or "V" typed
                // into an empty or fully selected field becomes "Various", and textInput is
                // cleared because the whole word has already been written.
                if (textInput.ToUpper().Equals("V"))
                {
                    if ((myTextBox.Text.Length == 0) || (myTextBox.SelectionLength == myTextBox.Text.Length))
                    {
                        // autofill the rest of Various
                        myTextBox.Text = textInput + "arious";
                        myTextBox.CaretIndex = myTextBox.Text.Length;
                        textInput = "";
                    }
                }

                return true;
            }

            if (textInputAllowed)
            {
                return true; // breaks up the processing
            }

            return false;
        }

        [Localizable(false)]
        protected override void ProcessKey(KeyEventArgs e)
        {
            // formatter only processes a few types of keys
            bool handled = false;  

            // sanity check the insert point
            int insertPoint = myTextBox.CaretIndex;
            // Clamps the caret to the last character's index, which makes it -1 when the text is
            // empty.
            insertPoint = (insertPoint >= myTextBox.Text.Length ? insertPoint - 1 : insertPoint);

            // left and right jump delimeters
            if (Key.Left == e.Key || Key.Right == e.Key)
            {
                // Left and Right only look for neighbouring delimiters in untainted text that has
                // delimiters and a caret position.
                if (!Tainted && (insertPoint >= 0) && (myMaxDelimCount > 0))
                {
                    int newInsert = insertPoint;
                    if (Key.Left == e.Key)
                    {
                        newInsert = myTextBox.Text.LastIndexOf(myDelimeter, newInsert);

                        if (newInsert > 0)
                        {
                            newInsert--; // jump out of delimeter  
                        }
                        else
                        {
                            // now wrap around to the end, to what looks like a 0001 that is 00019999
                            newInsert = myTextBox.Text.Length - 1;
                        }                        
                    }
                    else if (Key.Right == e.Key)
                    {
                        newInsert = myTextBox.Text.IndexOf(myDelimeter, newInsert);
                        if (newInsert > 0)
                        {
                            newInsert++;  // jump out of delimeter
                        }      
                        else
                        {
                            newInsert = 0;  // jump back to start of MM!}
                        }
                    }
                }
            }     // end left-right key processing

            // add and subtract keys change a single day
            else if (Key.Add == e.Key || Key.Subtract == e.Key)
            {
                if (!Tainted)  // no untainted date
                {
                    // Only masks that contain a day field (month/day/year and month/day) support
                    // the +/- step.
                    if (SimpleMask.IndexOf("d") >= 0)  // We only support date (not month or year) incrementing/decrementing
                    {
                        if (myTextBox.Text.Length > 0)
                        {
                            DateTime result;                            
                            // Only text that matches the normalized mask exactly is stepped, so
                            // alternate layouts such as "3/7/24" are left untouched.
                            if (DateTime.TryParseExact(myTextBox.Text, SimpleMask, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                            {
                                try
                                {
                                    result = result.AddDays(Key.Add == e.Key ? 1 : -1);
                                }
                                catch (ArgumentOutOfRangeException ex)
                                {
                                    Logger.Instance().Error(String.Format("Unable to {0} 1 day to {1}; Out of Range", e.Key, result), ex);
                                }
                                // The text is rewritten in the normalized mask.
                                myTextBox.Text = result.Date.ToString(SimpleMask);
                                handled = true;
                            }
                        }
                    }
                }
            }
            else if (Key.T == e.Key)
            {
                // T fills in today's date unless tainted text is only partly selected.
                if (!Tainted || myTextBox.SelectionLength == myTextBox.Text.Length)
                {
                    DateTime result = DateTime.Today;
                    myTextBox.Text = result.Date.ToString(SimpleMask);
                    myTextBox.CaretIndex = 0;
                    handled = true;
                }

            }

            // Only a +/- step that rewrote the text, or a T fill, marks the key as handled; every
            // other key passes on.
            e.Handled = handled;
        }       // end ProcessKey
        #endregion

        #region Protected 
        /// <summary>
        /// A single-character regular expression class set by ParseDescriptor.
        /// </summary>
        protected string Expression { get; set; }
        /// <summary>
        /// The display and escape format for the date.  Just m/d/y for now.
        /// Leading zeros are inserted automatically.  
        /// </summary>
        public string SimpleMask { get; protected set; }
        /// <summary>
        /// The descriptor lowered with m upper-cased, before it is normalized. ValidateEntry
        /// accepts it as a second layout.
        /// </summary>
        public string SimpleMaskDisplay { get; protected set; }
        #endregion

        /// <summary>
        /// True when a taintable field holds text that cannot be a date, meaning it is longer than
        /// the mask or contains any character outside Expression.
        /// </summary>
        protected bool Tainted
        {
            get
            {
                if (!Taintable) return false;
                if (myTextBox.Text.Length == 0) return false;  // no text
                if (myTextBox.Text.Length > SimpleMask.Length) return true;  // Various"

                bool matchFail = false;
                for (int i = 0; (i < myTextBox.Text.Length); ++i)
                {
                    if (!Regex.IsMatch(myTextBox.Text[i].ToString(), Expression))
                    {
                        matchFail = true;
                        break;
                    }
                }
                

                return matchFail;
            }
        }

        protected bool Taintable { get; set; }
    }
}
