/*
 * Shows an interview page: a top-down flow of heading picture, heading, subheading and a hosted
 * interview control, inside a scroll panel whose lower split pane is kept collapsed unless split
 * view is enabled. The presenter drives it through events: the constructor subscribes to them
 * after InitializeComponent has built the controls, and Dispose removes the same set. Those events
 * set heading text, resize the hosted control and recompute the scroll extent, move the scroll
 * position, swap the flow layout for a custom user control and back, and show, hide or dispose the
 * tax form view. Command-target calls are passed straight to CommandTargetManager.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Wte.Kernel;

    using Infragistics.Win;
    using Infragistics.Win.Misc;
    
    using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Intuit.Dalvevik.Wte.Service.Outline;

    /// <summary>
    /// Interview View
    /// </summary>
    public partial class InterviewView : UserControl, ICommandTarget
    {
        #region Constants

        /// <summary>
        /// Standard mouse movement value specified by the Win32 Scroll Bar handler.
        /// </summary>
        private const int kStandardLineSize = 16;

        /// <summary>
        /// Magnifier for mouse wheel movement
        /// </summary>
        private const double kWheelDelta = 120d;

        #endregion

        #region Members

        /// <summary>
        /// Supplies the control added to interviewLayoutPanel below the headings; never null after
        /// construction, because a null accessor is replaced by CoreInverviewViewAccessor.
        /// </summary>
        private IControlAccessor myHost;

        /// <summary>
        /// Source of every event this view handles; required non-null and unsubscribed in Dispose.
        /// </summary>
        private InterviewPresenter myPresenter;

        /// <summary>
        /// Reference to the tax form view.
        /// </summary>
        private TaxFormView myTaxForm;

        /// <summary>
        /// User control currently shown in contentHolderPanel in place of interviewLayoutPanel, or
        /// null when the normal flow layout is showing.
        /// </summary>
        private UserControl tUC = null;

        private bool myShowLiveCommunityButton = false;

        /// <summary>
        /// Backing value for SplitViewEnabled; false matches the collapsed Panel2 set in the
        /// constructor.
        /// </summary>
        private bool mySplitViewEnabled = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Throws ArgumentNullException for a null presenter, searchPresenter or tabPresenter; a
        /// null hostAccessor is allowed and falls back to a default accessor.
        /// </summary>
        public InterviewView(InterviewPresenter presenter, KeywordSearchPresenter searchPresenter, TabPresenter tabPresenter, IControlAccessor hostAccessor)
        {
            if (presenter == null)
            {
                throw new ArgumentNullException("presenter");
            }
            if (searchPresenter == null)
            {
               throw new ArgumentNullException("searchPresenter");
            }
            if (tabPresenter == null)
            {
                throw new ArgumentNullException("tabPresenter");
            }
            myPresenter = presenter;

            // Windows Form Designer generated call.
            InitializeComponent();

            // Defaulting here means every later myHost.Control access can assume an accessor
            // exists.
            if (hostAccessor == null)
            {
                myHost = new CoreInverviewViewAccessor();
            }
            else
            {
                myHost = hostAccessor;
            }

            // The heading picture stays hidden until GraphicHeadingChanged arrives with Visible
            // set.
            myHeadingGraphic.Visible = false;
            
            // Each subscription here has a matching removal in Dispose; add or remove handlers in
            // both places together.
            myPresenter.SizeChanged += presenter_SizeChanged;
            myPresenter.HeadingChanged += presenter_HeadingChanged;
            myPresenter.SubheadingChanged += presenter_SubheadingChanged;
            myPresenter.GraphicHeadingChanged += presenter_GraphicHeadingChanged;

            myPresenter.ShowTaxFormView += myPresenter_ShowTaxFormView;
            myPresenter.HideTaxFormView += myPresenter_HideTaxFormView;
            myPresenter.ProhibitTaxFormView += myPresenter_ProhibitTaxFormView;
            myPresenter.CreateTaxFormView += myPresenter_CreateTaxFormView;
            myPresenter.DestroyTaxFormView += myPresenter_DestroyTaxFormView;
            myPresenter.ScrollIntoView += myPresenter_ScrollIntoView;
            myPresenter.MouseWheel += myPresenter_MouseWheel;
            myPresenter.GetScrollPos += myPresenter_GetScrollPos;
            myPresenter.SetScrollPos += myPresenter_SetScrollPos;

            myPresenter.ShowUserControl += myPresenter_ShowUserControl;
            myPresenter.DestroyUserControl += myPresenter_DestroyUserControl;

            // Prepare the tax form view container.
            interviewSplitContainer.Panel2Collapsed = true;       
            // Starts the host control just below the subheading: with the designer values, 84 + 27
            // gives Y = 111. Because the flow panel is TopDown, it also lands after the three
            // designer children in Controls order.
            myHost.Control.Location = new System.Drawing.Point(0, mySubheadingLabel.Location.Y + mySubheadingLabel.Height);
            myHost.Control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // Initial 665 x 400 size; the height is later replaced by presenter_SizeChanged.
            myHost.Control.Size = new System.Drawing.Size(665, 400);
            Padding margins = myHost.Control.Margin;
            // A left margin of 15 lines the hosted control up with the heading picture and heading
            // label, which also use a left margin of 15.
            margins.Left = 15;
            myHost.Control.Margin = margins;
            myHost.Control.Dock = DockStyle.None;
            this.interviewLayoutPanel.Controls.Add(myHost.Control);
            
            // Address Font Rendering at 120 DPI
            this.SetStyle(ControlStyles.UserPaint, false);
            // Reads the screen DPI once; above the standard 96 (for example 120) the bottom
            // toolbar tile is stretched instead of laid out as designed.
            using (Graphics myGraphics = this.CreateGraphics())
            {
                float myX = myGraphics.DpiX;
                float myY = myGraphics.DpiY;
                if (myX > 96 || myY > 96)
                {
                    this.interviewBottomPanel.BackgroundImageLayout = ImageLayout.Stretch;
                }
            }
        }

        /// <summary>
        /// Convenience overload that passes a null host accessor, so the default accessor is used.
        /// </summary>
        public InterviewView(InterviewPresenter presenter, KeywordSearchPresenter searchPresenter, TabPresenter tabPresenter) : this(presenter, searchPresenter, tabPresenter, null)
       {
       }
        #endregion

        #region Interface Implementation

        /// <summary>
        /// Reverses myPresenter_ShowUserControl: removes tUC from contentHolderPanel, detaches its
        /// wheel handler, shows the flow layout again and returns focus to the hosted control. With
        /// no tUC only the last two steps run.
        /// </summary>
        private void myPresenter_DestroyUserControl(object sender, EventArgs e)
        {
            if (tUC != null)
            {
                contentHolderPanel.Controls.Remove(tUC);
                tUC.MouseWheel -= tUC_MouseWheel;
                tUC = null;
            }
            interviewLayoutPanel.Visible = true;

            if (myHost != null && myHost.Control != null)
            {
                myHost.Control.Focus();
            }
        }

        /// <summary>
        /// assets itself must be non-null; a null BottomPanelBackground leaves the designer images
        /// in place. The toolbar and the more-info button get the same image so they stay matched.
        /// </summary>
        public void SetInterviewAssets(InterviewAssets assets)
        {
            if (assets.BottomPanelBackground != null)
            {
                this.interviewBottomPanel.BackgroundImage = assets.BottomPanelBackground;

                this.buttonMoreInfo.Appearance.ImageBackground = assets.BottomPanelBackground;
            }
        }

        /// <summary>
        /// Gives keyboard focus to the hosted interview control; does nothing if there is no host
        /// control.
        /// </summary>
        public void Activate()
        {
            if (myHost != null && myHost.Control != null)
            {
                myHost.Control.Focus();
            }
        }

        /// <summary>
        /// Resolved on every get: when an ISideBarHost is registered, its panel is returned;
        /// otherwise the built-in panel inside liveCommunityHolder.
        /// </summary>
        public Panel LiveCommunityPanel
        {
            get
            {
                ISideBarHost sidebar = Ioc.TryResolve<ISideBarHost>();
                if (sidebar != null)
                {
                    return sidebar.LiveCommunityPanel;
                }

                return this.liveCommunityPanel;
            }
        }

        public void EnableSearch(bool state)
        {
            
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Removing the handlers drops the presenter's references to this view, so later presenter
        /// events no longer reach disposed controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Decrement our event scubsription counts.
                myPresenter.SizeChanged -= presenter_SizeChanged;
                myPresenter.HeadingChanged -= presenter_HeadingChanged;
                myPresenter.SubheadingChanged -= presenter_SubheadingChanged;
                myPresenter.GraphicHeadingChanged -= presenter_GraphicHeadingChanged;

                myPresenter.ShowTaxFormView -= myPresenter_ShowTaxFormView;
                myPresenter.HideTaxFormView -= myPresenter_HideTaxFormView;
                myPresenter.ProhibitTaxFormView -= myPresenter_ProhibitTaxFormView;
                myPresenter.CreateTaxFormView -= myPresenter_CreateTaxFormView;
                myPresenter.DestroyTaxFormView -= myPresenter_DestroyTaxFormView;
                myPresenter.ScrollIntoView -= myPresenter_ScrollIntoView;
                myPresenter.MouseWheel -= myPresenter_MouseWheel;
                myPresenter.GetScrollPos -= myPresenter_GetScrollPos;
                myPresenter.SetScrollPos -= myPresenter_SetScrollPos;

                // Decrement the UC event subscription count.
                myPresenter.ShowUserControl -= myPresenter_ShowUserControl;
                myPresenter.DestroyUserControl -= myPresenter_DestroyUserControl;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Presenter Event Handlers

        /// <summary>
        /// Interview user control to be added.
        /// </summary>
        /// <param name="sender">UI Client</param>
        /// <param name="e">Event Arguments: Assembly and Class name.</param>
        private void myPresenter_ShowUserControl(object sender, ShowUserControlEventArgs e)
        {
            // Hiding the flow layout lets the custom control take its place inside
            // contentHolderPanel.
            this.interviewLayoutPanel.Visible = false;
            // A created control is placed at (20, 15); otherwise a warning pane naming ControlName
            // and AssemblyName fills the panel instead.
            if (e.InterviewUserControl != null)
            {
                tUC = e.InterviewUserControl;
                tUC.MouseWheel += tUC_MouseWheel;
                tUC.Location = new Point(20, 15);
            }
            else
            {
                string errorMessage = string.Format("Could not create: {0}, {1}", e.ControlName, e.AssemblyName);
                EasyStepUserControlWarning errPane = new EasyStepUserControlWarning();
                // This cast needs the presenter to implement IEasyStepResults, or an
                // InvalidCastException is thrown here.
                errPane.EasyStepResults = (IEasyStepResults)myPresenter;
                errPane.SetWarning(errorMessage);
                tUC = errPane;
                tUC.MouseWheel += tUC_MouseWheel;
                tUC.Dock = DockStyle.Fill;
            }

            // tUC stays in contentHolderPanel until DestroyUserControl removes it.
            contentHolderPanel.Controls.Add(tUC);
            tUC.Focus();
        }

        /// <summary>
        /// Handler for GraphicHeadingChanged event.
        /// </summary>
        /// <param name="sender">Owner of the event.</param>
        /// <param name="e">Obeject containing base text.</param>
        private void presenter_GraphicHeadingChanged(object sender, HeadingChangedEventArgs e)
        {
            // e.Title carries the image file path. Visible with an empty path keeps whatever image
            // was loaded before.
            myHeadingGraphic.Visible = e.Visible;
            if (e.Visible)
            {
                if (e.Title.Length > 0)
                {
                    try
                    {
                        // A missing file or an unreadable format (Image.FromFile reports the
                        // latter as OutOfMemoryException) is only logged and the previous image
                        // stays; other exceptions propagate.
                        myHeadingGraphic.Image = Image.FromFile(e.Title);
                    }
                    catch (FileNotFoundException)
                    {
                        Logger.Instance().Debug("InterviewView::GraphicHeading - File not found : " + e.Title);
                    }
                    catch (OutOfMemoryException x)
                    {
                        Logger.Instance().Debug("InterviewView::GraphicHeading - Invalid format (Out of memory) - File: " + e.Title);
                        Logger.Instance().Debug("Exception: " + x.Message);
                    }
                }
                
                // Make sure the heading label is visible in case the subheader was the default.
                if (this.mySubheadingLabel.Visible)
                {
                    // When a heading picture is shown and the subheading is visible, its text
                    // moves into the heading label and the subheading is hidden.
                    this.myHeadingLabel.Text = this.mySubheadingLabel.Text;
                    this.mySubheadingLabel.Visible = false;
                    this.myHeadingLabel.Visible = true;
                }
            }
            else
            {
                // Hiding the picture also drops its image, so the next visible event must supply a
                // path.
                myHeadingGraphic.Image = null;
            }
        }

        /// <summary>
        /// Handler for SubheadingChanged event.
        /// </summary>
        /// <param name="sender">Owner of the event.</param>
        /// <param name="e">Obeject containing base text.</param>
        private void presenter_SubheadingChanged(object sender, HeadingChangedEventArgs e)
        {
            // Visibility and text come straight from the event; an empty title still leaves the
            // label visible when e.Visible is true.
            mySubheadingLabel.Visible = e.Visible;
            mySubheadingLabel.Text = e.Title;
        }

        /// <summary>
        /// Handler for HeadingChanged event.
        /// </summary>
        /// <param name="sender">Owner of the event.</param>
        /// <param name="e">Obeject containing base text.</param>
        private void presenter_HeadingChanged(object sender, HeadingChangedEventArgs e)
        {
            // The heading is hidden for a null or empty title whatever e.Visible says; otherwise
            // e.Visible decides.
            myHeadingLabel.Text = e.Title;
            if (string.IsNullOrEmpty(e.Title))
            {
                myHeadingLabel.Visible = false;
            }
            else
            {
                myHeadingLabel.Visible = e.Visible;
            }
        }

        /// <summary>
        /// Manages resizing of the enclosed user control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs"/> instance containing the event data.</param>
        private void presenter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sets the host height, then rebuilds only the minimum scroll height from the flow
            // panel's position and height plus margins and 50 pixels; the width is kept. Example:
            // Y 20, height 600, zero margins gives 670, above the floor of 615 + 50 = 665, so 670
            // is used.
            myHost.Control.Height = e.Height;

            Size newSize = interviewScrollPanel.AutoScrollMinSize;
            newSize.Height = interviewLayoutPanel.Location.Y
                + interviewLayoutPanel.Height
                + interviewLayoutPanel.Margin.Bottom
                + contentHolderPanel.Margin.Bottom
                + myHost.Control.Margin.Bottom + 50;
            // Floors the scroll height at the live community holder height plus 50 so the side
            // panel can always be scrolled fully into view.
            if (newSize.Height < liveCommunityHolder.Height + 50)
            {
                newSize.Height = liveCommunityHolder.Height + 50;
            }
            interviewScrollPanel.AutoScrollMinSize = newSize;
        }

        /// <summary>
        /// Records new scroll position and drive the system to that location.
        /// Mimics the scroll to control functionality, but in a paced sequence.
        /// </summary>
        /// <param name="sender">The InterviewPresenter</param>
        /// <param name="e">The <see cref="ScrollViewEventArgs"/> instance containing the event data.</param>
        private void myPresenter_ScrollIntoView(object sender, ScrollViewEventArgs e)
        {
            // A reset request scrolls to the origin and ignores the item coordinates.
            if (e.ResetScrollPosition)
            {
                // Roll back to the point of origin.
                this.interviewScrollPanel.AutoScrollPosition = new Point(0, 0);
                return;
            }

            // Transmute the coordinates between local and global spaces.
            int where = e.Y
                + myHost.Control.Location.Y
                + this.interviewScrollPanel.Margin.Top
                + this.contentHolderPanel.Margin.Top
                + this.interviewLayoutPanel.Location.Y;

            // Obtain bounds for current and extended (pending) views.
            int newBottom = -interviewScrollPanel.AutoScrollPosition.Y + interviewScrollPanel.Bounds.Height;
            int currentTop = -interviewScrollPanel.AutoScrollPosition.Y;

            // Scroll new (extended) view into view, starting at the top.
            if (where + e.Height > newBottom)
            {
                // The AutoScrollPosition setter takes positive offsets even though the getter
                // returns negative ones.
                Point sp = interviewScrollPanel.AutoScrollPosition;
                sp.Y = where + e.Height - interviewScrollPanel.Bounds.Height;
                interviewScrollPanel.AutoScrollPosition = sp;
                return;
            }

            // Scroll current view into view, starting at the bottom.
            if (where < currentTop)
            {
                Point sp = interviewScrollPanel.AutoScrollPosition;
                sp.Y = where;
                interviewScrollPanel.AutoScrollPosition = sp;
            }
        }

        private void tUC_MouseWheel(object sender, MouseEventArgs e)
        {
        }

        private void myPresenter_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// Returns a scroll bar's current position
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ScrollPosEventArgs"/> instance containing the event data.</param>
        private void myPresenter_GetScrollPos(object sender, ScrollPosEventArgs e)
        {
            // Bar 0 selects the horizontal axis; any other value selects the vertical one. Only
            // that axis's field of e is written, as a positive offset.
            if(e.Bar == 0)
            {
                e.X = -interviewScrollPanel.AutoScrollPosition.X;
            }
            else
            {
                e.Y = -interviewScrollPanel.AutoScrollPosition.Y;
            }
        }

        /// <summary>
        /// Sets a scroll bar's current position
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ScrollPosEventArgs"/> instance containing the event data.</param>
        private void myPresenter_SetScrollPos(object sender, ScrollPosEventArgs e)
        {
            // Starts from the current positive offsets and replaces only the requested axis, so
            // the other axis keeps its position.
            Point sp = new Point(-interviewScrollPanel.AutoScrollPosition.X, -interviewScrollPanel.AutoScrollPosition.Y);
            if (e.Bar == 0)
            {
                sp.X = e.X;
            }
            else                
            {
                sp.Y = e.Y;
            }

            interviewScrollPanel.AutoScrollPosition = sp;
        }

        /// <summary>
        /// Handler for DestroyTaxFormView event.
        /// </summary>
        /// <param name="sender">Owner of the event.</param>
        /// <param name="e">Custom event argument, ignored by this handler.</param>
        private void myPresenter_DestroyTaxFormView(object sender, EventArgs e)
        {
            // Disposing and nulling myTaxForm makes later show and hide events do nothing until a
            // new tax form is assigned.
            if (myTaxForm != null)
            {
                myTaxForm.Dispose();
                myTaxForm = null;
            }
        }

        /// <summary>
        /// Handler for CreateTaxFormView event.
        /// </summary>
        /// <param name="sender">Owner of the event.</param>
        /// <param name="e">Custom event argument, ignored by this handler.</param>
        private void myPresenter_CreateTaxFormView(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handler for ProhibitTaxForm event.
        /// </summary>
        /// <param name="sender">model that raised the event.</param>
        /// <param name="e">empty event args</param>
		void myPresenter_ProhibitTaxFormView(object sender, System.EventArgs e)
		{
            // NoOp 
		}

        /// <summary>
        /// Handler for HideTaxFormView event.
        /// </summary>
        /// <param name="sender">The presenter that raised the event.</param>
        /// <param name="e">empty event args</param>
		void myPresenter_HideTaxFormView(object sender, System.EventArgs e)
		{
            // Hiding is ignored when no tax form exists.
            if (myTaxForm != null)
            {
                myTaxForm.Visible = false;
            }
        }

        /// <summary>
        /// Change the display visibilty (show) so the user can see the tax know
        /// forms.
        /// </summary>
        /// <param name="sender">presenter that raised the event</param>
        /// <param name="e">empty event args</param>
		void myPresenter_ShowTaxFormView(object sender, System.EventArgs e)
		{
            // Showing is ignored when no tax form exists.
            if (myTaxForm == null)
            {
                return;
            }
            myTaxForm.Visible = true;
        }

        #endregion


        #region Interview View Events
        private void InterviewView_SizeChanged(object sender, EventArgs e)
        {
        }

        #endregion
        
        /// <summary>
        /// Enabling asks the presenter to show the tax form before expanding Panel2; disabling
        /// collapses Panel2 first and tells the presenter last. The show/hide button's image and
        /// text always follow the state.
        /// </summary>
        public bool SplitViewEnabled
        {
            get { return mySplitViewEnabled; }
            set 
            {
                mySplitViewEnabled = value;

                if (mySplitViewEnabled)
                {
                    this.myPresenter.ShowTaxForm();
                    this.interviewSplitContainer.Panel2Collapsed = false;
                    this.buttonGoToForms.Visible = true;
                    // Images are looked up by resource name; an unknown name gives null through
                    // the as-cast, leaving the button without an image.
                    buttonShowHideForms.Appearance.Image = Properties.Resources.ResourceManager.GetObject("icn_hide_tax_form") as System.Drawing.Image;
                    buttonShowHideForms.Text = "Hide Tax Form";

                    if (this.myTaxForm != null)
                    {
                        // Changing the height raises the tax form's own resize handling after the
                        // pane expands.
                        this.myTaxForm.Height += 1;
                    }
                }
                else
                {
                    interviewSplitContainer.Panel2Collapsed = true;
                    this.buttonGoToForms.Visible = false;
                    buttonShowHideForms.Appearance.Image = Properties.Resources.ResourceManager.GetObject("icn_show_tax_form") as System.Drawing.Image;
                    buttonShowHideForms.Text = "Show Tax Form";
                    this.myPresenter.HideTaxForm();
                }
            }
        }

        private void GoToSearchItem(string searchText)
        {
            
        }
        
        /// <summary>
        /// Forwards the feedback request to the presenter.
        /// </summary>
        private void failedSearch_ShowFeedback(object sender, EventArgs e)
        {
            this.myPresenter.SendKeywordFeedback();
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void sendFeedbackMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void myTabView_ShowTopicList(object sender, EventArgs e)
        {
        }

        private void myTabView_SearchKeywords(object sender, SearchTopicEventArgs e)
        {
        }
        #region ICommandTarget Members

        /// <summary>
        /// Commands are answered by the shared CommandTargetManager; this view keeps no command
        /// state of its own.
        /// </summary>
        public bool CanExecute(string messageKey, EventArgs args)
        {
            return Interview.ViewModel.CommandTargetManager.CanExecute(messageKey, args);
        }

        /// <summary>
        /// Returns whatever CommandTargetManager.Execute reports for the key.
        /// </summary>
        public bool Execute(string messageKey, EventArgs args)
        {
            return Interview.ViewModel.CommandTargetManager.Execute(messageKey, args);
        }

        #endregion

        /// <summary>
        /// The presenter decides what help to show; this button is hidden by the designer until
        /// made visible elsewhere.
        /// </summary>
        private void buttonMoreInfo_Click(object sender, EventArgs e)
        {
            this.myPresenter.ShowMoreInfo();
        }

        /// <summary>
        /// The presenter handles the live community request; the view does not change the panel
        /// itself.
        /// </summary>
        private void buttonLiveCommunity_Click(object sender, EventArgs e)
        {
            this.myPresenter.ShowLiveCommunity();
        }

        /// <summary>
        /// Only stores the flag; the setter does not change any button's visibility.
        /// </summary>
        public bool LiveCommunityButtonVisibility
        {
            get
            {
                return myShowLiveCommunityButton;
            }
            set
            {
                myShowLiveCommunityButton = value;
            }
        }

        /// <summary>
        /// On load and on enter, focus goes to the hosted interview control so keys reach it rather
        /// than the toolbar buttons.
        /// </summary>
        private void InterviewView_Load(object sender, EventArgs e)
        {
            if (myHost != null && myHost.Control != null)
            {
                myHost.Control.Focus();
            }
        }

        private void InterviewView_Enter(object sender, EventArgs e)
        {
            if (myHost != null && myHost.Control != null)
            {
                myHost.Control.Focus();
            }
        }
        private void buttonShowHideForms_Click(object sender, EventArgs e)
        {
        }

        private void buttonGoToForms_Click(object sender, EventArgs e)
        {
        }

        private void interviewBottomPanel_Layout(object sender, LayoutEventArgs e)
        {
        }
    }
}
