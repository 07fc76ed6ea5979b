using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Screens.Behavior
{
    /// <summary>
    /// Lines up the first text baseline of the elements of a painted screen that share an
    /// alignment name. A grid with AlignTextOnLoad aligns its named elements when it is loaded,
    /// and again when an element with VisibilityChanged is shown or hidden. An element that is no
    /// text block gives its baseline through BaselineOffset.
    /// </summary>
    public static class TextAlignmentBehavior
    {
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.RegisterAttached("Name", typeof(string), typeof(TextAlignmentBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty BaselineOffsetProperty =
            DependencyProperty.RegisterAttached("BaselineOffset", typeof(double), typeof(TextAlignmentBehavior), new PropertyMetadata(0.0));

        public static readonly DependencyProperty AlignTextOnLoadProperty =
            DependencyProperty.RegisterAttached("AlignTextOnLoad", typeof(bool), typeof(TextAlignmentBehavior), new PropertyMetadata(false, OnAlignTextOnLoadChanged));

        public static readonly DependencyProperty VisibilityChangedProperty =
            DependencyProperty.RegisterAttached("VisibilityChanged", typeof(bool), typeof(TextAlignmentBehavior), new PropertyMetadata(false, OnVisibilityChangedChanged));

        public static string GetName(DependencyObject element) { return (string)element.GetValue(NameProperty); }
        public static void SetName(DependencyObject element, string value) { element.SetValue(NameProperty, value); }
        public static double GetBaselineOffset(DependencyObject element) { return (double)element.GetValue(BaselineOffsetProperty); }
        public static void SetBaselineOffset(DependencyObject element, double value) { element.SetValue(BaselineOffsetProperty, value); }
        public static bool GetAlignTextOnLoad(DependencyObject element) { return (bool)element.GetValue(AlignTextOnLoadProperty); }
        public static void SetAlignTextOnLoad(DependencyObject element, bool value) { element.SetValue(AlignTextOnLoadProperty, value); }
        public static bool GetVisibilityChanged(DependencyObject element) { return (bool)element.GetValue(VisibilityChangedProperty); }
        public static void SetVisibilityChanged(DependencyObject element, bool value) { element.SetValue(VisibilityChangedProperty, value); }

        private static void OnAlignTextOnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element != null && (bool)e.NewValue)
            {
                element.Loaded += (sender, args) => Align(element);
            }
        }

        private static void OnVisibilityChangedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element != null && (bool)e.NewValue)
            {
                element.IsVisibleChanged += (sender, args) =>
                {
                    DependencyObject parent = element;
                    while (parent != null && !GetAlignTextOnLoad(parent))
                    {
                        parent = LogicalTreeHelper.GetParent(parent);
                    }

                    if (parent != null)
                    {
                        Align(parent);
                    }
                };
            }
        }

        /// <summary>Moves each named element down by what its baseline lacks to the lowest baseline of its name.</summary>
        public static void Align(DependencyObject root)
        {
            var groups = new Dictionary<string, List<FrameworkElement>>();
            Collect(root, groups);
            foreach (var group in groups.Values)
            {
                double lowest = 0;
                foreach (var element in group)
                {
                    lowest = System.Math.Max(lowest, Baseline(element));
                }

                foreach (var element in group)
                {
                    Thickness margin = element.Margin;
                    element.Margin = new Thickness(margin.Left, lowest - Baseline(element), margin.Right, margin.Bottom);
                }
            }
        }

        private static double Baseline(FrameworkElement element)
        {
            var text = element as System.Windows.Controls.TextBlock;
            return text != null ? text.FontFamily.Baseline * text.FontSize : GetBaselineOffset(element);
        }

        private static void Collect(DependencyObject parent, Dictionary<string, List<FrameworkElement>> groups)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var element = child as FrameworkElement;
                if (element == null)
                {
                    continue;
                }

                string name = GetName(element);
                if (!string.IsNullOrEmpty(name) && element.IsVisible)
                {
                    List<FrameworkElement> group;
                    if (!groups.TryGetValue(name, out group))
                    {
                        groups[name] = group = new List<FrameworkElement>();
                    }

                    group.Add(element);
                }

                Collect(element, groups);
            }
        }
    }
}
