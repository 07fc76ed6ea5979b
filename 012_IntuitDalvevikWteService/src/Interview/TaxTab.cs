using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Control to provide a page header, consisting of a main 
    /// tab pane with an optional sub tab pane below.
    /// </summary>
    public partial class TaxTab : UserControl
    {
        #region Public Properties
        #region Global

        private bool myShowBorders = false;
        /// <summary>
        /// True to show borders on visible sub-elements.
        /// </summary>
        [DefaultValue(false)]
        [Description("True to show borders on visible sub-elements.")]
        [Category("Tab Appearance")]
        public bool ShowBorders
        {
            get { return myShowBorders; }
            set
            {
                myShowBorders = value;
                // Both panels always share one border style.
                if (myShowBorders)
                {
                    panelMain.BorderStyle = BorderStyle.FixedSingle;
                    panelSub.BorderStyle = BorderStyle.FixedSingle;
                }
                else
                {
                    panelMain.BorderStyle = BorderStyle.None;
                    panelSub.BorderStyle = BorderStyle.None;
                }
            }
        }

        private bool myShowSubTab = true;
        /// <summary>
        /// True to show sub tab beneath main tabs.
        /// </summary>
        [DefaultValue(true)]
        [Description("True to show sub tab beneath main tabs.")]
        [Category("Tab Appearance")]
        public bool ShowSubTab
        {
            get { return myShowSubTab; }
            set
            {
                myShowSubTab = value;
                // Only visibility changes. The control's height and the main panel's layout stay
                // the same.
                panelSub.Visible = myShowSubTab;
            }
        }

        #endregion

        #region Main

        private Image myLogoImage = null;
        /// <summary>
        /// Logo bitmap that gets placed into the upper-left corner of
        /// the main panel.
        /// </summary>
        [Description("Logo bitmap that gets placed into the upper-left corner of the main panel.")]
        [Category("Main Appearance")]
        public Image LogoImage
        {
            get { return myLogoImage; }
            set { myLogoImage = value; }
        }

        private Image myMainOffImage = null;
        /// <summary>
        /// Image to draw when the tab is in the OFF State.
        /// </summary>
        [Description("Image to draw when the tab is in the OFF State.")]
        [Category("Main Appearance")]
        public Image MainOffImage
        {
            get { return myMainOffImage; }
            set { myMainOffImage = value; }
        }

        private Image myMainOffClickedImage = null;
        /// <summary>
        /// Image to draw when the tab is in the OFF-Clicked State.
        /// </summary>
        [Description("Image to draw when the tab is in the OFF-Clicked State.")]
        [Category("Main Appearance")]
        public Image MainOffClickedImage
        {
            get { return myMainOffClickedImage; }
            set { myMainOffClickedImage = value; }
        }

        private Image myMainOffHoverImage = null;
        /// <summary>
        /// Image to draw when the tab is in the Off State 
        /// and the mouse hovers over the tab.
        /// </summary>
        [Description("Image to draw when the tab is in the Off State and the mouse hovers over the tab.")]
        [Category("Main Appearance")]
        public Image MainOffHoverImage
        {
            get { return myMainOffHoverImage; }
            set { myMainOffHoverImage = value; }
        }

        private Image myMainOnImage = null;
        /// <summary>
        /// Image to draw when the tab is in the ON State.
        /// </summary>
        [Description("Image to draw when the tab is in the ON State.")]
        [Category("Main Appearance")]
        public Image MainOnImage
        {
            get { return myMainOnImage; }
            set { myMainOnImage = value; }
        }

        private Image myMainOnHoverImage = null;
        /// <summary>
        /// Image to draw when the tab is in the ON State 
        /// and the mouse hovers over the tab.
        /// </summary>
        [Description("Image to draw when the tab is in the ON State and the mouse hovers over the tab.")]
        [Category("Main Appearance")]
        public Image MainOnHoverImage
        {
            get { return myMainOnHoverImage; }
            set { myMainOnHoverImage = value; }
        }

        private Image myMainOnClickedImage = null;
        /// <summary>
        /// Image to draw when the tab is in the ON-Clicked State.
        /// </summary>
        [Description("Image to draw when the tab is in the ON-Clicked State.")]
        [Category("Main Appearance")]
        public Image MainOnClickedImage
        {
            get { return myMainOnClickedImage; }
            set { myMainOnClickedImage = value; }
        }

        private int myMainLeftStretchPos = 0;
        /// <summary>
        /// Extent from left-side of the tab image for the
        /// fixed portion of the image.
        /// </summary>
        [Description("Extent from left-side of the tab image for the fixed portion of the image.")]
        [Category("Main Appearance")]
        public int MainLeftStretchPos
        {
            get { return myMainLeftStretchPos; }
            set { myMainLeftStretchPos = value; }
        }

        private int myMainRightStretchPos = 0;
        /// <summary>
        /// Distance from right-side of the tab image for the
        /// fixed portion of the image.
        /// </summary>
        [Description("Distance from right-side of the tab image for the fixed portion of the image.")]
        [Category("Main Appearance")]
        public int MainRightStretchPos
        {
            get { return myMainRightStretchPos; }
            set { myMainRightStretchPos = value; }
        }

        private int myMainTextOffsetOn = 0;
        /// <summary>
        /// Offset from the bottom of the image when the tab is in the ON state.
        /// </summary>
        [Description("Offset from the bottom of the image when the tab is in the ON state.")]
        [Category("Main Appearance")]
        public int MainTextOffsetOn
        {
            get { return myMainTextOffsetOn; }
            set { myMainTextOffsetOn = value; }
        }

        private int myMainTextOffsetOff = 0;
        /// <summary>
        /// Offset from the bottom of the image when the tab is in the OFF state.
        /// </summary>
        [Description("Offset from the bottom of the image when the tab is in the OFF state.")]
        [Category("Main Appearance")]
        public int MainTextOffsetOff
        {
            get { return myMainTextOffsetOff; }
            set { myMainTextOffsetOff = value; }
        }

        private bool myMainOnState = false;
        /// <summary>
        /// True if the control is in the on state, else it is OFF.
        /// </summary>
        [DefaultValue(false)]
        [Description("True if the control is in the on state, else it is OFF.")]
        [Category("Main Appearance")]
        public bool MainOn
        {
            get { return myMainOnState; }
            set { myMainOnState = value; }
        }

        private Color myMainTextColorOn = Color.Black;
        /// <summary>
        /// Text color when the tab is the ON state.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Description("Text color when the tab is the ON state.")]
        [Category("Main Appearance")]
        public Color MainTextColorOn
        {
            get { return myMainTextColorOn; }
            set { myMainTextColorOn = value; }
        }

        private Color myMainTextColorOff = Color.Black;
        /// <summary>
        /// Text color when the tab is in the OFF state.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Description("Text color when the tab is in the OFF state.")]
        [Category("Main Appearance")]
        public Color MainTextColorOff
        {
            get { return myMainTextColorOff; }
            set { myMainTextColorOff = value; }
        }

        private Font myMainFont = null;
        /// <summary>
        /// Font to use for the main tab text.
        /// </summary>
        [Description("Font to use for the main tab text.")]
        [Category("Main Appearance")]
        public Font MainFont
        {
            get { return myMainFont; }
            set { myMainFont = value; }
        }

        private Image myMainBackgroundImage = null;
        /// <summary>
        /// Image to display in the background of the main tab panel.
        /// </summary>
        [Description("Image to display in the background of the main tab panel.")]
        [Category("Main Appearance")]
        public Image MainBackgroundImage
        {
            get { return myMainBackgroundImage; }
            set
            {
                // Assigning the panel image raises BackgroundImageChanged, which resizes the main
                // panel and moves the sub panel.
                panelMain.BackgroundImage = value;
                myMainBackgroundImage = value;
            }
        }

        private bool myMainFixedTabWidth = false;
        /// <summary>
        /// True if the main tab size is a fixed width, else false.
        /// </summary>
        [DefaultValue(false)]
        [Description("True if the main tab size is a fixed width, else false.")]
        [Category("Main Appearance")]
        public bool MainTabFixedWidth
        {
            get { return myMainFixedTabWidth; }
            set { myMainFixedTabWidth = value; }
        }

        private int myMainTabWidth = 100;
        /// <summary>
        /// The width in pixels if the main tab size
        /// is fixed.
        /// </summary>
        [DefaultValue(100)]
        [Description("The width in pixels if the main tab size is fixed.")]
        [Category("Main Appearance")]
        public int MainTabWidth
        {
            get { return myMainTabWidth; }
            set { myMainTabWidth = value; }
        }

        private int myMainTabOffset = 100;
        /// <summary>
        /// Offset from the left edge for the main tab.
        /// </summary>
        [DefaultValue(100)]
        [Description("Offset from the left edge for the main tab.")]
        [Category("Main Appearance")]
        public int MainTabOffset
        {
            get { return myMainTabOffset; }
            set { myMainTabOffset = value; }
        }

        private int myMainTabSpacing = 5;
        /// <summary>
        /// Spacing between individual tabs of the main tab pane.
        /// </summary>
        [DefaultValue(5)]
        [Description("Spacing between individual tabs of the main tab pane.")]
        [Category("Main Appearance")]
        public int MainTabSpacing
        {
            get { return myMainTabSpacing; }
            set { myMainTabSpacing = value; }
        }
        #endregion
        #region Sub

        private Image mySubOffImage = null;
        /// <summary>
        /// Image to draw when the tab is in the OFF State.
        /// </summary>
        [Description("Image to draw when the tab is in the OFF State.")]
        [Category("Sub Appearance")]
        public Image SubOffImage
        {
            get { return mySubOffImage; }
            set { mySubOffImage = value; }
        }

        private Image mySubOffClickedImage = null;
        /// <summary>
        /// Image to draw when the tab is in the OFF-Clicked State.
        /// </summary>
        [Description("Image to draw when the tab is in the OFF-Clicked State.")]
        [Category("Sub Appearance")]
        public Image SubOffClickedImage
        {
            get { return mySubOffClickedImage; }
            set { mySubOffClickedImage = value; }
        }

        private Image mySubOffHoverImage = null;
        /// <summary>
        /// Image to draw when the tab is in the Off State 
        /// and the mouse hovers over the tab.
        /// </summary>
        [Description("Image to draw when the tab is in the Off State and the mouse hovers over the tab.")]
        [Category("Sub Appearance")]
        public Image SubOffHoverImage
        {
            get { return mySubOffHoverImage; }
            set { mySubOffHoverImage = value; }
        }

        private Image mySubOnImage = null;
        /// <summary>
        /// Image to draw when the tab is in the ON State.
        /// </summary>
        [Description("Image to draw when the tab is in the ON State.")]
        [Category("Sub Appearance")]
        public Image SubOnImage
        {
            get { return mySubOnImage; }
            set { mySubOnImage = value; }
        }

        private Image mySubOnHoverImage = null;
        /// <summary>
        /// Image to draw when the tab is in the ON State 
        /// and the mouse hovers over the tab.
        /// </summary>
        [Description("Image to draw when the tab is in the ON State and the mouse hovers over the tab.")]
        [Category("Sub Appearance")]
        public Image SubOnHoverImage
        {
            get { return mySubOnHoverImage; }
            set { mySubOnHoverImage = value; }
        }

        private Image mySubOnClickedImage = null;
        /// <summary>
        /// Image to draw when the tab is in the ON-Clicked State.
        /// </summary>
        [Description("Image to draw when the tab is in the ON-Clicked State.")]
        [Category("Sub Appearance")]
        public Image SubOnClickedImage
        {
            get { return mySubOnClickedImage; }
            set { mySubOnClickedImage = value; }
        }

        private int mySubLeftStretchPos = 0;
        /// <summary>
        /// Extent from left-side of the tab image for the
        /// fixed portion of the image.
        /// </summary>
        [Description("Extent from left-side of the tab image for the fixed portion of the image.")]
        [Category("Sub Appearance")]
        public int SubLeftStretchPos
        {
            get { return mySubLeftStretchPos; }
            set { mySubLeftStretchPos = value; }
        }

        private int mySubRightStretchPos = 0;
        /// <summary>
        /// Distance from right-side of the tab image for the
        /// fixed portion of the image.
        /// </summary>
        [Description("Distance from right-side of the tab image for the fixed portion of the image.")]
        [Category("Sub Appearance")]
        public int SubRightStretchPos
        {
            get { return mySubRightStretchPos; }
            set { mySubRightStretchPos = value; }
        }

        private int mySubTextOffsetOn = 0;
        /// <summary>
        /// Offset from the bottom of the image when the tab is in the ON state.
        /// </summary>
        [Description("Offset from the bottom of the image when the tab is in the ON state.")]
        [Category("Sub Appearance")]
        public int SubTextOffsetOn
        {
            get { return mySubTextOffsetOn; }
            set { mySubTextOffsetOn = value; }
        }

        private int mySubTextOffsetOff = 0;
        /// <summary>
        /// Offset from the bottom of the image when the tab is in the OFF state.
        /// </summary>
        [Description("Offset from the bottom of the image when the tab is in the OFF state.")]
        [Category("Sub Appearance")]
        public int SubTextOffsetOff
        {
            get { return mySubTextOffsetOff; }
            set { mySubTextOffsetOff = value; }
        }

        private bool mySubOnState = false;
        /// <summary>
        /// True if the control is in the on state, else it is OFF.
        /// </summary>
        [DefaultValue(false)]
        [Description("True if the control is in the on state, else it is OFF.")]
        [Category("Sub Appearance")]
        public bool SubOn
        {
            get { return mySubOnState; }
            set { mySubOnState = value; }
        }

        private Color mySubTextColorOn = Color.Black;
        /// <summary>
        /// Text color when the tab is the ON state.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Description("Text color when the tab is the ON state.")]
        [Category("Sub Appearance")]
        public Color SubTextColorOn
        {
            get { return mySubTextColorOn; }
            set { mySubTextColorOn = value; }
        }

        private Color mySubTextColorOff = Color.Black;
        /// <summary>
        /// Text color when the tab is in the OFF state.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Description("Text color when the tab is in the OFF state.")]
        [Category("Sub Appearance")]
        public Color SubTextColorOff
        {
            get { return mySubTextColorOff; }
            set { mySubTextColorOff = value; }
        }

        private Font mySubFont = null;
        /// <summary>
        /// Font to use for the sub tab text.
        /// </summary>
        [Description("Font to use for the sub tab text.")]
        [Category("Sub Appearance")]
        public Font SubFont
        {
            get { return mySubFont; }
            set { mySubFont = value; }
        }

        private Image mySubBackgroundImage = null;
        /// <summary>
        /// Image to display in the background of the sub tab panel.
        /// </summary>
        [Description("Image to display in the background of the sub tab panel.")]
        [Category("Sub Appearance")]
        public Image SubBackgroundImage
        {
            get { return mySubBackgroundImage; }
            set
            {
                // Unlike the main panel, changing this image does not resize or move any panel.
                panelSub.BackgroundImage = value;
                mySubBackgroundImage = value;
            }
        }

        private bool mySubFixedTabWidth = false;
        /// <summary>
        /// True if the sub tab size is a fixed width, else false.
        /// </summary>
        [DefaultValue(false)]
        [Description("True if the sub tab size is a fixed width, else false.")]
        [Category("Sub Appearance")]
        public bool SubTabFixedWidth
        {
            get { return mySubFixedTabWidth; }
            set { mySubFixedTabWidth = value; }
        }

        private int mySubTabWidth = 100;
        /// <summary>
        /// The width in pixels if the sub tab size
        /// is fixed.
        /// </summary>
        [DefaultValue(100)]
        [Description("The width in pixels if the sub tab size is fixed.")]
        [Category("Sub Appearance")]
        public int SubTabWidth
        {
            get { return mySubTabWidth; }
            set { mySubTabWidth = value; }
        }

        private Color mySubBackColor = Color.Gray;
        /// <summary>
        /// Background color of the sub-tab panel.
        /// </summary>
        [DefaultValue(typeof(Color), "Gray")]
        [Description("Background color of the sub-tab panel.")]
        [Category("Sub Appearance")]
        public Color SubBackColor
        {
            get { return mySubBackColor; }
            set
            {
                // The panel colour is pushed only when the value changes. Assigning the current
                // value leaves panelSub.BackColor untouched.
                if (mySubBackColor != value)
                {
                    mySubBackColor = value;
                    panelSub.BackColor = mySubBackColor;
                }
            }
        }

        private bool mySubAutoSizeText = true;
        /// <summary>
        /// Allow the sub tabs to resize based on text size.
        /// </summary>
        [DefaultValue(true)]
        [Description("Allow the sub tabs to resize based on text size.")]
        [Category("Sub Appearance")]
        public bool SubAutoSizeText
        {
            get { return mySubAutoSizeText; }
            set { mySubAutoSizeText = value; }
        }

        private int mySubTextPadding = 10;
        /// <summary>
        /// Text padding applied to left and right side of tab text.  Only applies
        /// if SubAutoSizeText is true.
        /// </summary>
        [DefaultValue(10)]
        [Description("Text padding applied to left and right side of tab text. Only applies if SubAutoSizeText is true.")]
        [Category("Sub Appearance")]
        public int SubTextPadding
        {
            get { return mySubTextPadding; }
            set { mySubTextPadding = value; }
        }

        private int mySubTabOffset = 100;
        /// <summary>
        /// Offset from the left edge for the sub tab.
        /// </summary>
        [DefaultValue(100)]
        [Description("Offset from the left edge for the sub tab.")]
        [Category("Sub Appearance")]
        public int SubTabOffset
        {
            get { return mySubTabOffset; }
            set { mySubTabOffset = value; }
        }

        private int mySubTabSpacing = 5;
        /// <summary>
        /// Spacing between individual tabs of the sub tab pane.
        /// </summary>
        [DefaultValue(5)]
        [Description("Spacing between individual tabs of the sub tab pane.")]
        [Category("Sub Appearance")]
        public int SubTabSpacing
        {
            get { return mySubTabSpacing; }
            set { mySubTabSpacing = value; }
        }

        #endregion
        #endregion

        #region Events

        /// <summary>
        /// Event handler delegate for main tabs
        /// </summary>
        public event EventHandler ClickMainTab = null;

        /// <summary>
        /// Event handler delegate for sub tabs
        /// </summary>
        public event EventHandler ClickSubTab = null;

        #endregion

        /// <summary>
        /// Ctor
        /// </summary>
        public TaxTab()
        {
            // This runs before InitializeComponent, so both fonts capture the control's Font as it
            // is before the designer assigns its own Font.
            MainFont = Font;
            SubFont = Font;

            InitializeComponent();

            // This is subscribed after InitializeComponent, so only background images set after
            // construction resize the panels.
            panelMain.BackgroundImageChanged += new EventHandler(panelMain_BackgroundImageChanged);
        }

        /// <summary>
        /// Panel changed event handler
        /// </summary>
        private void panelMain_BackgroundImageChanged(object sender, EventArgs e)
        {
            // The main panel takes the height of its background image, and the sub panel is moved
            // to sit directly below it. A 40-pixel image gives panelMain.Height 40 and
            // panelSub.Top 40. A null background image leaves the layout as it is.
            if (panelMain.BackgroundImage == null)
                return;
            panelMain.Height = panelMain.BackgroundImage.Height;
            // Before this first runs, the designer layout leaves the sub panel at y 36 under a
            // 35-pixel main panel.
            panelSub.Top = panelMain.Height;
        }

        /// <summary>
        /// Size changed Event handler
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Both panels are stretched to the control's width before base raises SizeChanged.
            // Subscribers therefore see the panels already resized.
            panelMain.Width = this.Width;
            panelSub.Width = this.Width;
            base.OnSizeChanged(e);
        }

        #region Public Methods

        /// <summary>
        /// Add a tab to the main tab control.  
        /// </summary>
        public void AddMainTab(string tabText)
        {
            AddMainTab(tabText, false);
        }

        /// <summary>
        /// Add a tab to the main tab control with a
        /// specified initial ON state for the newly created
        /// tab.
        /// </summary>
        public void AddMainTab(string tabText, bool initialState)
        {
            GraphicTab newButton = new GraphicTab();
            newButton.Text = tabText;
            // Main tabs always get AutoSizeText, whatever MainTabFixedWidth holds.
            newButton.Width = MainTabWidth;
            // 35 is the main panel height set in the designer.
            newButton.Height = 35;
            newButton.OffImage = MainOffImage;
            newButton.OffHoverImage = MainOffHoverImage;
            newButton.OnImage = MainOnImage;
            newButton.OnHoverImage = MainOnHoverImage;
            newButton.OnClickedImage = MainOnClickedImage;
            newButton.TextColorOff = MainTextColorOff;
            newButton.TextColorOn = MainTextColorOn;
            newButton.TextOffsetOff = MainTextOffsetOff;
            newButton.TextOffsetOn = MainTextOffsetOn;
            newButton.LeftStretchPos = MainLeftStretchPos;
            newButton.RightStretchPos = MainRightStretchPos;
            newButton.Font = MainFont;
            newButton.On = initialState;
            newButton.AutoSizeText = true;
            newButton.TreatAsButton = false;

            // X is MainTabOffset plus the widths of all tabs already on the panel, with no spacing
            // added. For example, an offset of 100 and two existing 100-pixel tabs place the new
            // tab at 300.
            int cnt = panelMain.Controls.Count;
            int xPos = MainTabOffset;
            int nextxPos = xPos;
            if (cnt > 0)
            {
                foreach (Control c in panelMain.Controls)
                {
                    // Every control in panelMain is taken to be a GraphicTab. Adding any other
                    // control type to this panel would make this cast yield null and the Width
                    // read throw.
                    GraphicTab gt = c as GraphicTab;
                    nextxPos = nextxPos + gt.Width;
                }
            }
            
            // This bottom-aligns the 35-pixel tab in the main panel. A 50-pixel panel gives y =
            // 15. Tabs already added keep their y when the panel height later changes.
            int yPos = panelMain.Height - 35;
            newButton.Location = new Point(nextxPos, yPos);
            newButton.Click += new EventHandler(mainTab_Click);
            panelMain.Controls.Add(newButton);

            // The minimum size becomes the right edge of the newest tab by the main panel height.
            // Each call replaces the previous minimum.
            this.MinimumSize = new Size(nextxPos + newButton.Width , panelMain.Height);
        }

        /// <summary>
        /// Refresh 
        /// </summary>
        public void RefreshControls()
        {
            // Only the images are reapplied here. Colours, fonts, text offsets and stretch
            // positions stay as they were when each tab was added.
            foreach (Control c in panelMain.Controls)
            {
                GraphicTab gt = c as GraphicTab;
                gt.OffImage = MainOffImage;
                gt.OffHoverImage = MainOffHoverImage;
                gt.OnImage = MainOnImage;
                gt.OnHoverImage = MainOnHoverImage;
                gt.OnClickedImage = MainOnClickedImage;
            }
            // Every control in panelSub is taken to be a GraphicTab, just as in the main panel.
            foreach (Control c in panelSub.Controls)
            {
                GraphicTab gt = c as GraphicTab;
                gt.OffImage = SubOffImage;
                gt.OffHoverImage = SubOffHoverImage;
                gt.OnImage = SubOnImage;
                gt.OnHoverImage = SubOnHoverImage;
                gt.OnClickedImage = SubOnClickedImage;
            }
        }

        /// <summary>
        /// Remove all main tabs from the main tab control.
        /// </summary>
        public void RemoveAllMainTabs()
        {
            // Clearing does not reset MinimumSize, so the control keeps the size floor set by the
            // last added main tab.
            panelMain.Controls.Clear();
        }

        /// <summary>
        /// Set the specified tab
        /// </summary>
        public void ActivateMainTab(string name)
        {
            foreach (Control c in panelMain.Controls)
            {
                GraphicTab gt = c as GraphicTab;
                // Matching uses string.CompareTo, which is culture-sensitive and case-sensitive.
                // Every tab with that text is switched on, and all others off. A name that matches
                // nothing leaves every main tab off.
                if (gt.Text.CompareTo(name) == 0)
                    gt.On = true;
                else
                    gt.On = false;
            }
        }

        /// <summary>
        /// Does Tab Contain
        /// </summary>
        public bool ContainsMainTab(string name)
        {
            foreach (Control c in panelMain.Controls)
            {
                GraphicTab gt = c as GraphicTab;
                // This uses the same comparison as ActivateMainTab. It returns on the first match
                // and returns false for an empty panel.
                if (gt.Text.CompareTo(name) == 0)
                    return true;
            }
            return false;
        }

        #endregion

        #region Custom Methods

        private void mainTab_Click(object sender, EventArgs e)
        {
            GraphicTab gt = sender as GraphicTab;
            if (gt != null)
            {
                // The clicked tab is switched on first. The loop then switches off every other
                // tab, so exactly one main tab is on afterwards.
                gt.On = true;
                foreach (Control c in panelMain.Controls)
                {
                    GraphicTab otherTab = c as GraphicTab;
                    if (otherTab != gt)
                        otherTab.On = false;
                }
                // Pending window messages, including the repaints for the new on/off states, are
                // processed before subscribers run. This lets the tab change show even if a
                // handler takes a long time.
                Application.DoEvents();
                // Subscribers receive the clicked GraphicTab as sender. They can read its Text to
                // tell which tab was chosen.
                if (ClickMainTab != null)
                    ClickMainTab(sender, e);
            }
        }



        /// <summary>
        /// Add a tab to the sub tab control.  The tabs are always added
        /// in the OFF state.
        /// </summary>
        public void AddSubTab(string tabText)
        {
            AddSubTab(tabText, false);
        }

        /// <summary>
        /// Add a tab to the sub tab control with a give initial state.
        /// </summary>
        public void AddSubTab(string tabText, bool initialState)
        {
            GraphicTab newButton = new GraphicTab();
            newButton.Width = SubTabWidth;
            // 33 is the sub panel height set in the designer.
            newButton.Height = 33;
            newButton.Text = tabText;
            newButton.OffImage = SubOffImage;
            newButton.OffHoverImage = SubOffHoverImage;
            newButton.OnImage = SubOnImage;
            newButton.OnHoverImage = SubOnHoverImage;
            newButton.OnClickedImage = SubOnClickedImage;
            newButton.TextColorOff = SubTextColorOff;
            newButton.TextColorOn = SubTextColorOn;
            newButton.TextOffsetOff = SubTextOffsetOff;
            newButton.TextOffsetOn = SubTextOffsetOn;
            newButton.LeftStretchPos = SubLeftStretchPos;
            newButton.RightStretchPos = SubRightStretchPos;
            newButton.Font = SubFont;
            newButton.On = initialState;
            // When this is false, position uses SubTabWidth and SubTabSpacing. When true, it uses
            // the actual width of the previous tab.
            newButton.AutoSizeText = SubAutoSizeText;
            newButton.TextPaddding = SubTextPadding;
            newButton.TreatAsButton = false;

            int cnt = panelSub.Controls.Count;
            int xPos = SubTabOffset;
            int yPos;

            // Height here is half the SubOnImage height, or zero when no such image is set.
            int height = 0;
            if (SubOnImage != null)
                height = SubOnImage.Height / 2;

            // This centres the tab vertically on the SubOnImage height, using integer division. On
            // a 33-pixel panel, a 25-pixel image gives 16 - 12 = 4. With no SubOnImage the top
            // edge sits at the panel's middle, 16.
            yPos = panelSub.Height / 2 - height;

            if (!SubAutoSizeText)
            {
                // Fixed-width tabs are laid out by index, not by the real widths of earlier tabs.
                // With offset 100, width 100, spacing 5 and two existing tabs, x = 100 + 2 * 105 =
                // 310.
                int nextX = xPos + (cnt * (SubTabWidth + SubTabSpacing));

                newButton.Location = new Point(nextX, yPos);
            }
            else
            {
                // The first sub tab starts at SubTabOffset. Later tabs follow the one added before
                // them.
                if (panelSub.Controls.Count == 0)
                {
                    newButton.Location = new Point(xPos, yPos);
                }
                else
                {
                    // Controls.Add appends, so the last entry is the most recently added sub tab.
                    // The gap after it is a fixed 5 pixels rather than SubTabSpacing.
                    GraphicTab lastTab =
                        panelSub.Controls[panelSub.Controls.Count - 1] as GraphicTab;
                    if (lastTab != null)
                    {
                        int nextx = lastTab.Location.X + lastTab.Width + 5;
                        newButton.Location = new Point(nextx, yPos);
                    }
                }
            }
            newButton.Click += new EventHandler(subTab_Click);
            panelSub.Controls.Add(newButton);


        }

        /// <summary>
        /// Remove all sub tabs.
        /// </summary>
        public void RemoveAllSubTabs()
        {
            // Sub tabs leave MinimumSize unchanged when added, so clearing them has no effect on
            // it either.
            panelSub.Controls.Clear();
        }

        /// <summary>
        /// Activate the specified sub tab
        /// </summary>
        public void ActivateSubTab(string name)
        {
            foreach (Control c in panelSub.Controls)
            {
                GraphicTab gt = c as GraphicTab;
                // Matching uses string.CompareTo, which is culture-sensitive and case-sensitive.
                // Every tab with that text is switched on, and all others off. A name that matches
                // nothing leaves every sub tab off.
                if (gt.Text.CompareTo(name) == 0)
                    gt.On = true;
                else
                    gt.On = false;
            }
        }

        /// <summary>
        /// Does Tab Contain
        /// </summary>
        public bool ContainsSubTab(string name)
        {
            foreach (Control c in panelSub.Controls)
            {
                GraphicTab gt = c as GraphicTab;
                // This uses the same comparison as ActivateSubTab. It returns on the first match
                // and returns false for an empty panel.
                if (gt.Text.CompareTo(name) == 0)
                    return true;
            }
            return false;
        }


        private void subTab_Click(object sender, EventArgs e)
        {
            GraphicTab gt = sender as GraphicTab;
            if (gt != null)
            {
                // The clicked tab is switched on first. The loop then switches off every other
                // tab, so exactly one sub tab is on afterwards.
                gt.On = true;
                foreach (Control c in panelSub.Controls)
                {
                    GraphicTab otherTab = c as GraphicTab;
                    if (otherTab != gt)
                        otherTab.On = false;
                }
                // Pending window messages, including the repaints for the new on/off states, are
                // processed before subscribers run. This lets the tab change show even if a
                // handler takes a long time.
                Application.DoEvents();
                // Subscribers receive the clicked GraphicTab as sender. They can read its Text to
                // tell which tab was chosen.
                if (ClickSubTab != null)
                    ClickSubTab(sender, e);
            }
        }
        #endregion

        private void panelMain_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
