using System.Drawing;
using System.Resources;

namespace Intuit.Dalvevik.Wte.Service.Interview.Properties
{
    /// <summary>
    /// The interview view's images (Properties/Resources.resx): blank placeholders for its buttons,
    /// icons and toolbar.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static Bitmap btn_status_click
        {
            get { return (Bitmap)ResourceManager.GetObject("btn_status_click"); }
        }

        internal static Bitmap btn_status_off
        {
            get { return (Bitmap)ResourceManager.GetObject("btn_status_off"); }
        }

        internal static Bitmap btn_status_over
        {
            get { return (Bitmap)ResourceManager.GetObject("btn_status_over"); }
        }

        internal static Bitmap icn_forms_mode
        {
            get { return (Bitmap)ResourceManager.GetObject("icn_forms_mode"); }
        }

        internal static Bitmap icn_hide_tax_form
        {
            get { return (Bitmap)ResourceManager.GetObject("icn_hide_tax_form"); }
        }

        internal static Bitmap icn_live_community
        {
            get { return (Bitmap)ResourceManager.GetObject("icn_live_community"); }
        }

        internal static Bitmap icn_moreinfo
        {
            get { return (Bitmap)ResourceManager.GetObject("icn_moreinfo"); }
        }

        internal static Bitmap icn_show_tax_form
        {
            get { return (Bitmap)ResourceManager.GetObject("icn_show_tax_form"); }
        }

        internal static Bitmap img_tile_btm_toolbar
        {
            get { return (Bitmap)ResourceManager.GetObject("img_tile_btm_toolbar"); }
        }
    }
}
