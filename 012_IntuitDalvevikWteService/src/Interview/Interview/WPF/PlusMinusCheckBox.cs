/*
 * A CheckBox with two string dependency properties, PlusText (default "View List") and MinusText
 * (default "Close List"). It also overrides the default style key, so WPF looks for a theme style
 * keyed by this type instead of reusing the CheckBox style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    public class PlusMinusCheckBox : CheckBox
    {

        /// <summary>
        /// Both properties are registered in the static constructor before any instance exists.
        /// </summary>
        public static readonly DependencyProperty PlusTextProperty;
        public static readonly DependencyProperty MinusTextProperty;

        static PlusMinusCheckBox()
        {
            // PlusText
            PlusTextProperty = DependencyProperty.Register("PlusText", typeof(string),
                typeof(PlusMinusCheckBox), new PropertyMetadata("View List"));

            // MinusText
            MinusTextProperty = DependencyProperty.Register("MinusText", typeof(string),
                typeof(PlusMinusCheckBox), new PropertyMetadata("Close List"));


            // Without this override the control would render with the plain CheckBox template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PlusMinusCheckBox),
                new FrameworkPropertyMetadata(typeof(PlusMinusCheckBox)));
        }

        #region PlusText Property (string)

        /// <summary>
        /// CLR wrapper over PlusTextProperty. Values set here go through the dependency property
        /// system.
        /// </summary>
        public string PlusText
        {
            get
            {
                return (string)GetValue(PlusTextProperty);
            }
            set
            {
                SetValue(PlusTextProperty, value);
            }

        }

        #endregion

        /// <summary>
        /// CLR wrapper over MinusTextProperty, defaulting to "Close List".
        /// </summary>
        public string MinusText
        {
            get
            {
                return (string)GetValue(MinusTextProperty);
            }
            set
            {
                SetValue(MinusTextProperty, value);
            }
        }


    }
}
