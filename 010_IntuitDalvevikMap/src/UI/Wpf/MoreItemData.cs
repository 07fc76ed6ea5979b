/*
 * Pairs a header with its DockManagerItem in the overflow-tab lists built during arrange.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class MoreItemData
    {
        public Object Header { get; set; }
        public DockManagerItem Item { get; set; }
    }
}
