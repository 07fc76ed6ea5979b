/*
 * Attaches the formatting machinery to a WPF TextBox as an interactivity behavior. OnAttached asks
 * the Formatter factory for a formatter matching the Type and Descriptor set at that moment, then
 * routes the box's focus-loss, text-input, key-down, got-focus and paste events to that formatter.
 * A shared flag stops a handler from re-entering while the formatter is still working on the text.
 * EditTypeAsString converts a type name into Type, and a Descriptor change is passed on to an
 * existing formatter through RefreshDescriptor. Type has no change callback, so a new Type does
 * not rebuild an attached formatter.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Interactivity;

namespace Intuit.Dalvevik.Map.UI.Editing
{
    public class EditingBehavior : Behavior<TextBox>
    {
        #region Private Members
        protected Formatter myFormatter = null;
        /// <summary>
        /// Each handler sets this flag before calling the formatter and clears it after. An event
        /// raised while the formatter is changing text returns at once.
        /// </summary>
        bool myIsProcessing = false;  // so events don't fire recursively, since we mask and re-add text.
        #endregion

        /// <summary>
        /// SimpleText is the default when no type is given.
        /// </summary>
        public static readonly DependencyProperty EditTypeProperty =
            DependencyProperty.Register("EditType", typeof(EditType), typeof(EditingBehavior), new PropertyMetadata(EditType.SimpleText));
        public static readonly DependencyProperty EditTypeAsStringProperty =
            DependencyProperty.Register("EditTypeAsString", typeof(string), typeof(EditingBehavior), new PropertyMetadata(null, OnEditTypeAsStringChanged));
        /// <summary>
        /// Changes after attachment reach the formatter through OnDescriptorChanged.
        /// </summary>
        public static readonly DependencyProperty DescriptorProperty =
            DependencyProperty.Register("Descriptor", typeof(string), typeof(EditingBehavior), new PropertyMetadata(null, OnDescriptorChanged));
        public EditingBehavior()
            : base()
        { }

        // used by override formatters
        public EditingBehavior(EditType type, string descriptor)
            : base()
        {
            this.Type = type;
            // A null descriptor is stored as an empty string.
            this.Descriptor = descriptor == null ? string.Empty : descriptor;
        }

        #region Public
        internal Formatter Formatter
        {
            get { return myFormatter; }
        }
        #endregion

        #region Dependency Properties

        protected override void OnAttached()
        {
            // The formatter is built once, from the values present at attach time.
            myFormatter = Formatter.CreateFormatter(this.AssociatedObject, this.Type, this.Descriptor);

            // This subscription uses the formatter's own handler directly, so focus loss bypasses
            // the re-entry flag.
            this.AssociatedObject.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(myFormatter._PreviewLostKeyboardFocus);            
            base.OnAttached();
            this.AssociatedObject.PreviewTextInput += new TextCompositionEventHandler(AssociatedObject_PreviewTextInput);
            this.AssociatedObject.PreviewKeyDown += new KeyEventHandler(AssociatedObject_PreviewKeyDown);
            this.AssociatedObject.GotFocus += new RoutedEventHandler(AssociatedObject_GotFocus);
            DataObject.AddPastingHandler(this.AssociatedObject, OnPaste); 
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // This is removed by creating an equal delegate for the same formatter method, so
            // myFormatter must still be the instance that was subscribed.
            this.AssociatedObject.PreviewLostKeyboardFocus -= new KeyboardFocusChangedEventHandler(myFormatter._PreviewLostKeyboardFocus);
            this.AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            this.AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            this.AssociatedObject.GotFocus -= AssociatedObject_GotFocus; 
            DataObject.RemovePastingHandler(this.AssociatedObject, OnPaste);
        }

        public EditType Type
        {
            get { return (EditType)GetValue(EditTypeProperty); }
            set { SetValue(EditTypeProperty, value); }
        }
        static void OnEditTypeAsStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EditingBehavior)d).OnEditTypeAsStringChanged(e);
        }
        void OnEditTypeAsStringChanged(DependencyPropertyChangedEventArgs e)
        {
            // string to parameter
            string typeName = EditTypeAsString;

            // A null or empty name leaves Type unchanged. Matching is case-sensitive against the
            // enum names, and an unmatched name such as "date" sets SimpleText.
            if (!String.IsNullOrEmpty(typeName))
            {
                // override default value
                EditType cutType = EditType.SimpleText;
              
                if (typeName.Equals(EditType.SimpleText.ToString()))
                {
                    cutType = EditType.SimpleText;
                }
                else if (typeName.Equals(EditType.SimpleMask.ToString()))
                {
                    cutType = EditType.SimpleMask;
                }
                else if (typeName.Equals(EditType.Numeric.ToString()))
                {
                    cutType = EditType.Numeric;
                }
                else if (typeName.Equals(EditType.Date.ToString()))
                {
                    cutType = EditType.Date;
                }
                else if (typeName.Equals(EditType.CreditCard.ToString()))
                {
                    cutType = EditType.CreditCard;
                }

                Type = cutType;
            }
        }
        public string EditTypeAsString
        {
            get { return (string)GetValue(EditTypeAsStringProperty); }
            set { SetValue(EditTypeAsStringProperty, value); }
        }

        static void OnDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EditingBehavior)d).OnDescriptorChanged(e);
        }
        void OnDescriptorChanged(DependencyPropertyChangedEventArgs e)
        {
            // Before OnAttached runs there is no formatter yet; the descriptor is then read when
            // the formatter is created.
            if (myFormatter != null)
            {
                myFormatter.RefreshDescriptor(this.Descriptor);
            }

        }
        public string Descriptor
        {
            get { return (string)GetValue(DescriptorProperty); }
            set { SetValue(DescriptorProperty, value); }
        }
        #endregion

        #region Event Handling
        protected virtual void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Paste is guarded by the same re-entry flag as typed input.
            if (myIsProcessing) return;
            myIsProcessing = true;
            if (myFormatter != null)
            {
                myFormatter._OnPaste(sender, e);
            }
            myIsProcessing = false;
        }

        protected virtual void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (myIsProcessing) return;
            myIsProcessing = true;
            if (myFormatter != null)
            {
                myFormatter._PreviewTextInput(sender, e);
            }
            myIsProcessing = false;
        }

        protected virtual void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (myIsProcessing) return;
            myIsProcessing = true;
            if (myFormatter != null)
            {
                myFormatter._PreviewKeyDown(sender, e);
            }
            myIsProcessing = false;
        }

        protected virtual void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            if (myIsProcessing) return;
            myIsProcessing = true;
            if (myFormatter != null)
            {
                myFormatter._GotFocus(sender, e);
            }
            myIsProcessing = false;
        }
        #endregion
    }
}
