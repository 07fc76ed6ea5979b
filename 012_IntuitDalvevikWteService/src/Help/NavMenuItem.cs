namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// One entry of a help menu: its text and subtext, where it leads, and the menu it opens (or null).
    /// </summary>
    public class NavMenuItem
    {
        public NavMenuItem(string text, string subText, string destination, NavMenuLevel subMenu)
        {
            Text = text;
            SubText = subText;
            Destination = destination;
            SubMenu = subMenu;
        }

        public string Text { get; private set; }

        public string SubText { get; private set; }

        public string Destination { get; private set; }

        public NavMenuLevel SubMenu { get; private set; }
    }
}
