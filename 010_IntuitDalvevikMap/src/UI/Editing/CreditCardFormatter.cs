/*
 * Filters typing and pasting into a TextBox so that only card characters go in and the digit count
 * stays within the maximum, then checks length and check digit when the entry is validated.
 */
using System.Linq;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.Resources;

namespace Intuit.Dalvevik.Map.UI.Editing
{
    /// <summary>
    /// A card number: digits, spaces and dashes are typed, at most 19 digits; on leaving, the
    /// digits must number 13 to 19 and pass the Luhn check digit test.
    /// </summary>
    public class CreditCardFormatter : Formatter
    {
        private const int MinDigits = 13;
        private const int MaxDigits = 19;

        public CreditCardFormatter(TextBox tb, string descriptor)
            : base(tb, descriptor)
        {
        }

        protected override void ParseDescriptor(string descriptor)
        {
        }

        protected override bool CanPaste(string s)
        {
            // The digits already in the box and the new ones are counted as if appended, so a
            // paste of "12" into a box holding 18 digits is refused.
            return s.All(IsCardCharacter) && Digits(myTextBox.Text + s).Length <= MaxDigits;
        }

        protected override bool ProcessText(ref string textInput)
        {
            return textInput.All(IsCardCharacter) && Digits(myTextBox.Text + textInput).Length <= MaxDigits;
        }

        protected override EditValidationResult ValidateEntry()
        {
            string digits = Digits(myTextBox.Text);
            if (digits.Length == 0)
            {
                // An entry that is empty or has no digits passes.
                return EditValidationResult.kEVRValid;
            }

            // Fewer than 13 digits fails even when the check digit matches.
            return digits.Length >= MinDigits && PassesLuhn(digits) ? EditValidationResult.kEVRValid : EditValidationResult.kEVRBadCreditCard;
        }

        protected override string GetValidationErrorString(EditValidationResult evResult)
        {
            return evResult == EditValidationResult.kEVRBadCreditCard ? CS_Resource.Please_enter_a_valid_credit_card_number : string.Empty;
        }

        /// <summary>
        /// Expects digits only, as Digits supplies them. Walking from the right, every second digit
        /// is doubled, and 9 is subtracted when the double passes 9. For "18" the 8 stays and the 1
        /// becomes 2, giving a sum of 10, so it passes; a 7 in a doubled place adds 5.
        /// </summary>
        internal static bool PassesLuhn(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                int digit = digits[digits.Length - 1 - i] - '0';
                if (i % 2 == 1)
                {
                    digit *= 2;
                    if (digit > 9)
                    {
                        digit -= 9;
                    }
                }

                sum += digit;
            }

            return sum % 10 == 0;
        }

        private static bool IsCardCharacter(char c)
        {
            return IsDigit(c) || c == ' ' || c == '-';
        }

        private static string Digits(string text)
        {
            return new string(text.Where(IsDigit).ToArray());
        }

        private static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }
    }
}
