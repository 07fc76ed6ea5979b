/*
 * Holds the items a splitter resizes and the items it leaves unresized, along with the splitter's
 * direction and fill rectangle. FindMaxResize measures their combined current extent along that
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    internal class SplitterInfo
    {
        public bool InvertResize = false;

        public List<DockManagerItem> ResizeItems;
        public List<DockManagerItem> UnresizedItems;

        public Rect Fill;
        public SplitterResizeDirection Direction;

        public SplitterInfo()
        {
            ResizeItems = new List<DockManagerItem>();
            UnresizedItems = new List<DockManagerItem>();
        }

        /// <summary>
        /// For UpDown, the tallest resized item and the tallest unresized item are added together,
        /// so resized heights 100 and 120 plus an unresized 80 give 200. Any other direction sums
        /// every width, so the same numbers give 300. Empty lists yield 0.
        /// </summary>
        public double FindMaxResize()
        {
            double res = 0;
            if (Direction == SplitterResizeDirection.UpDown)
            {
                foreach (DockManagerItem item in ResizeItems)
                {
                    res = Math.Max(res, item.ActualHeight);
                }

                double unresized = 0;
                foreach (DockManagerItem item in UnresizedItems)
                {
                    unresized = Math.Max(unresized, item.ActualHeight);
                }
                res += unresized;
            }
            else
            {
                foreach (DockManagerItem item in ResizeItems)
                {
                    res += item.ActualWidth;
                }

                foreach (DockManagerItem item in UnresizedItems)
                {
                    res += item.ActualWidth;
                }
            }
            return res;
        }
    }
}
