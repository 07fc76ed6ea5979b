/*
 * Walks WPF element trees in two directions. Upward walks go through GetParent, which takes the
 * visual parent of Visual and Visual3D objects and the logical parent of anything else. Downward
 * searches share one lazy breadth-first Descendants enumeration, used by FindDescendant and by
 * FindVisualDescendents. Because children are read only as the enumeration is consumed,
 * FindDescendant stops reading the tree at its first match.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Searches of the WPF visual tree. Ancestor searches walk the parents, starting above the
    /// element; descendant searches go breadth first, starting below it. Nothing found gives null.
    /// </summary>
    public static class VisualTreeHelpers
    {
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
            // The element itself is never tested, so an element of the searched type returns its
            // nearest matching ancestor, not itself.
            DependencyObject parent = element == null ? null : GetParent(element);
            while (parent != null && !type.IsInstanceOfType(parent))
            {
                parent = GetParent(parent);
            }

            return parent;
        }

        public static DependencyObject GetDescendantByType(DependencyObject element, Type type)
        {
            return FindDescendant(element, d => type.IsInstanceOfType(d));
        }

        /// <summary>
        /// The same search as GetDescendantByType, with the arguments in the other order.
        /// </summary>
        public static DependencyObject GetDescendentByType(Type type, DependencyObject element)
        {
            return GetDescendantByType(element, type);
        }

        public static DependencyObject GetDescendantStartsWithName(DependencyObject element, string namePrefix)
        {
            // The comparison is ordinal and so case-sensitive: a prefix "ok" does not match an
            // element named "OkButton".
            return FindDescendant(element, d => d is FrameworkElement && ((FrameworkElement)d).Name.StartsWith(namePrefix, StringComparison.Ordinal));
        }

        public static DependencyObject GetFirstFocusableDescendent(DependencyObject element)
        {
            // Only Focusable is checked, so the element found may still be hidden or disabled.
            return FindDescendant(element, d => d is UIElement && ((UIElement)d).Focusable);
        }

        internal static IEnumerable<DependencyObject> Descendants(DependencyObject element)
        {
            if (element == null)
            {
                yield break;
            }

            Queue<DependencyObject> pending = new Queue<DependencyObject>();
            pending.Enqueue(element);
            while (pending.Count > 0)
            {
                DependencyObject current = pending.Dequeue();
                // VisualTreeHelper accepts only Visual and Visual3D objects, so any other object,
                // the start element included, adds no children instead of causing an exception.
                if (!(current is Visual || current is System.Windows.Media.Media3D.Visual3D))
                {
                    continue;
                }

                int count = VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(current, i);
                    // Each child is yielded before its own children are read, which gives level
                    // order: for a root with children A and B, where A has a child C, the order is
                    // A, B, C.
                    yield return child;
                    pending.Enqueue(child);
                }
            }
        }

        internal static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element);
            }

            // Falling back to the logical parent lets an ancestor walk start from an object that
            // has no visual parent.
            return LogicalTreeHelper.GetParent(element);
        }

        private static DependencyObject FindDescendant(DependencyObject element, Predicate<DependencyObject> match)
        {
            foreach (DependencyObject descendant in Descendants(element))
            {
                if (match(descendant))
                {
                    return descendant;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// The ancestors of an element that are of type T, nearest first.
    /// </summary>
    public class FindVisualAncestors<T> where T : DependencyObject
    {
        public List<T> Find(DependencyObject element)
        {
            List<T> found = new List<T>();
            // Unlike GetAncestorByType, this walk does not stop at the first match; it goes on to
            // the root and collects every match.
            DependencyObject parent = element == null ? null : VisualTreeHelpers.GetParent(element);
            while (parent != null)
            {
                if (parent is T)
                {
                    found.Add((T)parent);
                }

                parent = VisualTreeHelpers.GetParent(parent);
            }

            return found;
        }
    }

    /// <summary>
    /// The descendants of an element that are of type T, breadth first.
    /// </summary>
    public class FindVisualDescendents<T> where T : DependencyObject
    {
        public List<T> Find(DependencyObject element)
        {
            List<T> found = new List<T>();
            // The same enumeration as the searches, so the element itself is never included.
            foreach (DependencyObject descendant in VisualTreeHelpers.Descendants(element))
            {
                if (descendant is T)
                {
                    found.Add((T)descendant);
                }
            }

            return found;
        }
    }
}
