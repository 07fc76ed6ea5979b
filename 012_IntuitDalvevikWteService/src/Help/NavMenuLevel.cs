/*
 * Holds one level of a navigation menu tree: a title, its items and a link to the parent level, so
 * code can walk up from a nested level.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    public class NavMenuLevel
    {
        NavMenuLevel myParent;
        string myTitle;
        List<NavMenuItem> myItems;

        public NavMenuLevel Parent
        {
            get { return myParent; }
        }

        public NavMenuLevel(string title, NavMenuLevel parent)
        {
            myTitle = title;
            myItems = new List<NavMenuItem>();
            // Stored as given; nothing checks for null here.
            myParent = parent;
        }

        /*Title for this menu */
        public string Title
        {
            get { return myTitle; }
        }

        /*Items within this menu */
        public IList<NavMenuItem> Items
        {
            // Returns the live list, so callers fill the menu by adding to it directly.
            get { return myItems; }
        }
    }
}
