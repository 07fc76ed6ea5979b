/*
 * Static helpers that load context menus from XAML resources and relabel their items.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using System;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class ContextMenuBuilder
    {
        public static ContextMenu BuildXamlMenu(string xamlResource)
        {
            ContextMenu contextMenu = null;
            try
            {
                // The relative URI names an application resource. A missing resource, invalid XAML
                // or any other exception is logged and yields null, as does a root element that is
                // not a ContextMenu.
                contextMenu = XamlReader.Load(Application.GetResourceStream(new Uri(xamlResource, UriKind.Relative)).Stream) as ContextMenu;
            }
            catch (Exception nullRef)
            {
                Logger.Instance().Fatal(nullRef);
            }
            return contextMenu;
        }

        public static void ChangeMenuTitle(ContextMenu menu, string idName, string menuTitle)
        {
            // Only top-level items are searched, and only the first MenuItem with a matching Name
            // is relabelled; with no match the menu is unchanged.
            foreach (object item in menu.Items)
            {
                MenuItem _item = (item as MenuItem);
                if (_item != null)
                {
                    if (_item.Name == idName)
                    {
                        _item.Header = menuTitle;
                        break;
                    }
                }

            }
        }
    }
}
