/*
 * Walks up the logical tree from an element and returns the first element whose exact runtime type
 * equals the given type, or null.
 */
using System;
using System.Windows;

namespace Intuit.Dalvevik.Map.ViewModel {
  /// <summary>
  /// Helper methods for searching logical tree.
  /// </summary>
  public class LogicalTreeHelpers {
    public static DependencyObject GetAncestorByType(DependencyObject element, Type type) {
      if (element == null) return null;
      if (element.GetType() == type) return element;
      return GetAncestorByType(LogicalTreeHelper.GetParent(element), type);
    }
  }
}
