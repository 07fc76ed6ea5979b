using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// An attached Mask for a text box that takes only what its kind of number allows (an SSN or
    /// EIN of nine digits, a dollar amount, a whole number, or any printable text such as a user
    /// name, with or without spaces). The value typed is kept in the
    /// behavior's text; a password-protected box shows bullets in its place.
    /// </summary>
    public static class MaskBehavior
    {
        /// <summary>The kinds of number a masked box takes.</summary>
        public enum MaskType
        {
            SSN,
            EIN,
            Dollar,
            NonZero,
            RangeCharacterSetMask
        }

        /// <summary>What a masked box takes and what has been typed in it.</summary>
        public class Behavior
        {
            public MaskType type;
            public bool passwordProtected;
            public bool suppressSpace;
            public string text = string.Empty;
        }

        public static readonly DependencyProperty MaskProperty = DependencyProperty.RegisterAttached(
            "Mask", typeof(Behavior), typeof(MaskBehavior), new PropertyMetadata(null, OnMaskChanged));

        public static void SetMask(DependencyObject target, Behavior value)
        {
            target.SetValue(MaskProperty, value);
        }

        public static Behavior GetMask(DependencyObject target)
        {
            return target.GetValue(MaskProperty) as Behavior;
        }

        private static void OnMaskChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TextBox box = target as TextBox;
            if (box == null)
            {
                return;
            }

            box.PreviewTextInput -= OnPreviewTextInput;
            box.PreviewKeyDown -= OnPreviewKeyDown;
            if (e.NewValue != null)
            {
                box.PreviewTextInput += OnPreviewTextInput;
                box.PreviewKeyDown += OnPreviewKeyDown;
                DataObject.AddPastingHandler(box, (sender, args) => args.CancelCommand());
            }
        }

        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox box = (TextBox)sender;
            Behavior behavior = GetMask(box);
            e.Handled = true;
            foreach (char c in e.Text.Where(c => Accepts(behavior, c)))
            {
                if ((behavior.type == MaskType.SSN || behavior.type == MaskType.EIN) && behavior.text.Length >= 9)
                {
                    break;
                }

                behavior.text += c;
            }

            Show(box, behavior);
        }

        /// <summary>Back takes off the last character; the caret stays at the end.</summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox box = (TextBox)sender;
            Behavior behavior = GetMask(box);
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                if (behavior.text.Length > 0)
                {
                    behavior.text = behavior.text.Substring(0, behavior.text.Length - 1);
                }

                Show(box, behavior);
                e.Handled = true;
            }
            else if (e.Key == Key.Space)
            {
                if (behavior.type == MaskType.RangeCharacterSetMask && !behavior.suppressSpace)
                {
                    behavior.text += " ";
                    Show(box, behavior);
                }

                e.Handled = true;
            }
        }

        private static bool Accepts(Behavior behavior, char c)
        {
            if (behavior.type == MaskType.RangeCharacterSetMask)
            {
                return !char.IsControl(c) && !(behavior.suppressSpace && char.IsWhiteSpace(c));
            }

            if (char.IsDigit(c))
            {
                return behavior.type != MaskType.NonZero || c != '0' || behavior.text.Length > 0;
            }

            return behavior.type == MaskType.Dollar && c == '.' && !behavior.text.Contains(".");
        }

        private static void Show(TextBox box, Behavior behavior)
        {
            box.Text = behavior.passwordProtected ? new string('\u25CF', behavior.text.Length) : behavior.text;
            box.CaretIndex = box.Text.Length;
        }
    }
}
