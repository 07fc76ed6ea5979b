/*
 * Sorts ReturnInfo items newest first by reading each item's ModDate and ModTime, joined with a
 * space, as a DateTime; null arguments throw.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class MostRecentlyUsedExistingReturnComparer : IComparer<ReturnInfo>
    {
        public int Compare(ReturnInfo x, ReturnInfo y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }
            DateTime xParsed;
            // If parsing fails, xParsed stays DateTime.MinValue, so that return sorts after any
            // that parse.
            DateTime.TryParse(x.ModDate + " " + x.ModTime, out xParsed);
            DateTime yParsed;
            DateTime.TryParse(y.ModDate + " " + y.ModTime, out yParsed);
            if (xParsed == yParsed)
            {
                return 0;
            }
            // A later time returns -1, so it comes first.
            return (xParsed > yParsed) ? -1 : 1;
        }
    }
}
