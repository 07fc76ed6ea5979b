using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Help {
    /// <summary>
    /// This class (along with the IHelp interface) provides a proposed design for
    /// allowing a new DevTax WTA feature that has configurable help and which can
    /// perhaps be integrated into the share/services layer. The idea is to provide
    /// a strongly-typed UI model which supports services- or help-specific UI
    /// elements, without requiring the use of the class inheritance model to allow
    /// the provider of the help services (e.g., DevApps) to dictate UI elements
    /// that are needed by the consumer of the help services (WTA).
    /// </summary>
    public class HelpPopupPresenter {
        private const int kDefaultWidth = 540;
        private const int kDefaultHeight = 360;

        /// <summary>
        /// An instance of IHelp is used to construct HelpPopupPresenter instances.
        /// Note that different instances supporting IHelp optionally can provide
        /// additional UI to support certain optional features.
        /// </summary>
        private IHelp myHelp;

        /// <summary>
        /// HelpPopupPresenter supports an almost fully-featured Debtax help popup.
        /// In addition to the generic help features, there are the following events
        /// that are not expected in generic help implementations (e.g., Web)
        /// </summary>
        public event EventHandler<EventArgs> CreatePopup;
        public event EventHandler<EventArgs> ShowPopup;

        /// <summary>
        /// The following events are necessary for mimicking the features of the
        /// embedded Web browser control that was used exclusively in prior versions.
        /// </summary>
        public event EventHandler<EventArgs> ClosePopup;
        public event EventHandler<EnableEventArgs> BackButtonEnable;
        public event EventHandler<EnableEventArgs> ForwardButtonEnable;

        #region Constructors
        public HelpPopupPresenter(IHelp help) {
            if (help != null) {
                myHelp = help;
            } else {
                // A null provider falls back to TaxHelp, so myHelp is never null and the
                // subscriptions below always succeed.
                myHelp = new TaxHelp();
            }

            // Each provider event is re-raised from this presenter with the provider's sender and
            // arguments, so consumers subscribe here and never to the provider directly.
            myHelp.CreatePopup += myHelp_CreatePopup;
            myHelp.ShowPopup += myHelp_ShowPopup;
            myHelp.ClosePopup += myHelp_ClosePopup;
            myHelp.BackButtonEnable += myHelp_BackButtonEnable;
            myHelp.ForwardButtonEnable += myHelp_ForwardButtonEnable;
        }

        public HelpPopupPresenter() : this(null) { }
        #endregion

        #region Persistence
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void PersistPopup(HelpPopup popup) {
            if (popup == null) {
                throw new ArgumentNullException("popup");
            }

            // Position, size and font are written under the same keys RestorePopup reads; renaming
            // a key here without changing it there loses the saved layout.
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            config.SetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.LocationX", popup.Location.X);
            config.SetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.LocationY", popup.Location.Y);
            config.SetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.SizeWidth", popup.Size.Width);
            config.SetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.SizeHeight", popup.Size.Height);
            config.SetBoolean("Intuit.Dalvevik.Wte.UseCase.Help.Popup.SmallFont", popup.SmallFont);
            // Nothing is persisted until the configuration is stored back.
            ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public bool RestorePopup(Form mainWindow, HelpPopup popup) {
            if (mainWindow == null) {
                throw new ArgumentNullException("mainWindow");
            }

            if (popup == null) {
                throw new ArgumentNullException("popup");
            }

            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            // Only LocationX is tested, so stored size and font are still honoured when the
            // location is missing, and a stored LocationX makes the stored location count even if
            // LocationY is absent (it then falls back to 0).
            bool found = config.ContainsKey("Intuit.Dalvevik.Wte.UseCase.Help.Popup.LocationX");
            int locationX = config.GetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.LocationX", 0);
            int locationY = config.GetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.LocationY", 0);
            // With no stored size the popup opens at 540 x 360.
            int sizeWidth = config.GetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.SizeWidth", kDefaultWidth);
            int sizeHeight = config.GetInteger("Intuit.Dalvevik.Wte.UseCase.Help.Popup.SizeHeight", kDefaultHeight);
            bool smallFont = config.GetBoolean("Intuit.Dalvevik.Wte.UseCase.Help.Popup.SmallFont", true);

            // If there is no prior location in the ConfigManager, just popup the Help
            // window to the right of the main window.
            if (!found) {
                var sof = mainWindow.Location;
                var dots = mainWindow.Size;
                // Example: a main window at (100, 50) that is 800 wide puts the popup's left edge
                // at x = 900, y = 50, flush against the main window's right edge.
                locationX = sof.X + dots.Width;
                locationY = sof.Y;
            }

            var pt = new System.Drawing.Point(locationX, locationY);
            var sz = new System.Drawing.Size(sizeWidth, sizeHeight);

            // The computed point can lie past the right edge of the screen (always likely on first
            // use with a wide main window), and a saved one can be stale after a monitor change,
            // so both point and size are adjusted before being applied.
            FormUtilities.PositionWithinScreenBounds(ref pt, ref sz);

            popup.Location = pt;
            popup.Size = sz;
            // The font preference defaults to small when nothing has been stored.
            popup.SmallFont = smallFont;

            // Always returns true; every failure path throws instead.
            return true;
        }
        #endregion

        #region Helpers
        private void myHelp_ShowPopup(object sender, EventArgs e) {
            // The null check keeps a provider event from throwing when no consumer has subscribed.
            if (ShowPopup != null) {
                ShowPopup(sender, e);
            }
        }

        private void myHelp_CreatePopup(object sender, EventArgs e) {
            if (CreatePopup != null) {
                CreatePopup(sender, e);
            }
        }

        private void myHelp_ClosePopup(object sender, EventArgs e) {
            if (ClosePopup != null) {
                ClosePopup(sender, e);
            }
        }
        
        private void myHelp_ForwardButtonEnable(object sender, EnableEventArgs e) {
            if (ForwardButtonEnable != null) {
                ForwardButtonEnable(sender, e);
            }
        }

        private void myHelp_BackButtonEnable(object sender, EnableEventArgs e) {
            if (BackButtonEnable != null) {
                BackButtonEnable(sender, e);
            }
        }
        #endregion
    }
}
