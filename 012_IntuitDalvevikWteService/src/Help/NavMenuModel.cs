/*
 * Builds a navigation menu tree from XML text stored in the configuration under a fixed key. Each
 * read of RootMenu fetches the text again and builds a new tree. CreateMenuLevel and
 * CreateMenuItem call each other recursively. A level takes its Title attribute and turns each
 * child element into an item. An item takes its Text, SubText and Destination attributes and turns
 * its first child element into a submenu level. Missing attributes become empty strings.
 */
using System.Xml;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    public static class NavMenuModel
    {
        private static readonly string myTitleName = "Title";
        private static readonly string myTextName = "Text";
        private static readonly string mySubTextName = "SubText";
        private static readonly string myDestinationName = "Destination";
        

        public static NavMenuLevel RootMenu
        {
            get
            {
                Logger.Instance().Log(LogLevel.Trace, "Building the navigation menu...");

                //configuration file containing our help content
                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);

                string xmlContent = config.GetString("Intuit.Dalvevik.Wte.Service.Help.NavMenuContent");

                XmlDocument doc = new XmlDocument();
                // A null resolver stops the document from fetching external DTDs or entities while
                // it loads.
                doc.XmlResolver = null;
                // Parse errors raised here reach the caller without the logging below, because
                // this call sits outside the try block.
                doc.LoadXml(xmlContent);

                try
                {
                    NavMenuLevel menu = CreateMenuLevel(doc.DocumentElement, null);
                    Logger.Instance().Log(LogLevel.Trace, "Finished building the navigation menu.");
                    return menu;
                }
                catch (System.Xml.XmlException ex)
                {
                    //log details including the xml that's failing, so in case we need it in the customer log
                    Logger.Instance().Log(LogLevel.Error, "The navigation menu XML is invalid.  The XML provided was:");
                    Logger.Instance().Log(LogLevel.Error, xmlContent);
                    Logger.Instance().Log(LogLevel.Error, "The XmlException details are:");
                    Logger.Instance().Log(LogLevel.Error, ex.ToString());
                    // A bare throw rethrows the exception with its original stack trace, after the
                    // failing XML and the exception details have been logged.
                    throw;
                }
            }
        }

        /// <summary>
        /// Every child element becomes an item; comment, text and whitespace nodes are skipped.
        /// </summary>
        private static NavMenuLevel CreateMenuLevel(XmlNode node, NavMenuLevel parent)
        {
            string title = "";

            // Attributes is non-null here because both the document element and the nodes passed
            // down from CreateMenuItem are elements.
            XmlAttribute titleAttrib = node.Attributes[myTitleName];
            if (titleAttrib != null)
            {
                title = titleAttrib.Value;
            }


            // The parent reference links each level to the level above it; for the root level it
            // is null.
            NavMenuLevel menuLevel = new NavMenuLevel(title, parent);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                NavMenuItem item = CreateMenuItem(childNode, menuLevel);
                menuLevel.Items.Add(item);
            }

            return menuLevel;
        }

        private static NavMenuItem CreateMenuItem(XmlNode node, NavMenuLevel parent)
        {
            string text = "";
            string subText = "";
            string destination = "";
            NavMenuLevel subMenu = null;

            XmlAttribute attrib = node.Attributes[myTextName];
            if (attrib != null)
            {
                text = attrib.Value;
            }

            attrib = node.Attributes[mySubTextName];
            if (attrib != null)
            {
                subText = attrib.Value;
            }

            attrib = node.Attributes[myDestinationName];
            if (attrib != null)
            {
                destination = attrib.Value;
            }

            // The XPath "*" matches child elements in document order, so text and comment nodes
            // are never chosen as the submenu.
            XmlNode firstElement = node.SelectSingleNode("*");
            if (firstElement != null)
            {
                // Only the first child element becomes the submenu, and it takes this item's parent
                // level rather than a level for this item.
                subMenu = CreateMenuLevel(firstElement, parent);
            }

            // For <Item Text="A"><Level Title="B"><Item Text="C"/></Level></Item>, the result is
            // item A whose submenu is titled B and holds item C, with B's parent set to the level
            // that contains A.
            return new NavMenuItem(text, subText, destination, subMenu);
        }
    }
}
