namespace Intuit.Dalvevik.Wte.Service.Interview
{
    partial class InterviewView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.tabPanel = new System.Windows.Forms.Panel();
            this.interviewSplitContainer = new System.Windows.Forms.SplitContainer();
            this.interviewBottomPanel = new System.Windows.Forms.Panel();
            this.buttonLiveCommunity = new Infragistics.Win.Misc.UltraButton();
            this.buttonGoToForms = new Infragistics.Win.Misc.UltraButton();
            this.buttonShowHideForms = new Infragistics.Win.Misc.UltraButton();
            this.buttonMoreInfo = new Infragistics.Win.Misc.UltraButton();
            this.label1 = new System.Windows.Forms.Label();
            this.interviewScrollPanel = new NonScrollToControlPanel();
            this.contentHolderPanel = new System.Windows.Forms.Panel();
            this.liveCommunityHolder = new System.Windows.Forms.Panel();
            this.liveCommunityPanel = new System.Windows.Forms.Panel();
            this.interviewLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.myHeadingGraphic = new System.Windows.Forms.PictureBox();
            this.myHeadingLabel = new System.Windows.Forms.Label();
            this.mySubheadingLabel = new System.Windows.Forms.Label();
            this.interviewSplitContainer.Panel1.SuspendLayout();
            this.interviewSplitContainer.Panel2.SuspendLayout();
            this.interviewSplitContainer.SuspendLayout();
            this.interviewBottomPanel.SuspendLayout();
            this.interviewScrollPanel.SuspendLayout();
            this.contentHolderPanel.SuspendLayout();
            this.liveCommunityHolder.SuspendLayout();
            this.interviewLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myHeadingGraphic)).BeginInit();
            this.SuspendLayout();
            // 
            // tabPanel
            // 
            this.tabPanel.BackColor = System.Drawing.Color.White;
            this.tabPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabPanel.Location = new System.Drawing.Point(0, 0);
            this.tabPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tabPanel.Name = "tabPanel";
            this.tabPanel.Size = new System.Drawing.Size(992, 59);
            this.tabPanel.TabIndex = 6;
            // 
            // interviewSplitContainer
            // 
            this.interviewSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(176)))), ((int)(((byte)(176)))));
            this.interviewSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.interviewSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.interviewSplitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.interviewSplitContainer.Name = "interviewSplitContainer";
            this.interviewSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // interviewSplitContainer.Panel1
            // 
            this.interviewSplitContainer.Panel1.Controls.Add(this.interviewScrollPanel);
            this.interviewSplitContainer.Panel1.Controls.Add(this.tabPanel);
            this.interviewSplitContainer.Panel1.Controls.Add(this.interviewBottomPanel);
            // 
            // interviewSplitContainer.Panel2
            // 
            this.interviewSplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.interviewSplitContainer.Panel2.Controls.Add(this.label1);
            this.interviewSplitContainer.Size = new System.Drawing.Size(992, 871);
            this.interviewSplitContainer.SplitterDistance = 607;
            this.interviewSplitContainer.TabIndex = 9;
            // 
            // interviewBottomPanel
            // 
            this.interviewBottomPanel.BackgroundImage = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.img_tile_btm_toolbar;
            this.interviewBottomPanel.Controls.Add(this.buttonLiveCommunity);
            this.interviewBottomPanel.Controls.Add(this.buttonGoToForms);
            this.interviewBottomPanel.Controls.Add(this.buttonShowHideForms);
            this.interviewBottomPanel.Controls.Add(this.buttonMoreInfo);
            this.interviewBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.interviewBottomPanel.Location = new System.Drawing.Point(0, 581);
            this.interviewBottomPanel.Margin = new System.Windows.Forms.Padding(0);
            this.interviewBottomPanel.Name = "interviewBottomPanel";
            this.interviewBottomPanel.Size = new System.Drawing.Size(992, 26);
            this.interviewBottomPanel.TabIndex = 8;
            this.interviewBottomPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.interviewBottomPanel_Layout);
            // 
            // buttonLiveCommunity
            // 
            this.buttonLiveCommunity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(62)))));
            appearance1.Image = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.icn_live_community;
            appearance1.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_off;
            appearance1.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance1.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonLiveCommunity.Appearance = appearance1;
            this.buttonLiveCommunity.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.buttonLiveCommunity.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            appearance2.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance2.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_over;
            appearance2.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance2.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonLiveCommunity.HotTrackAppearance = appearance2;
            this.buttonLiveCommunity.ImageSize = new System.Drawing.Size(17, 13);
            this.buttonLiveCommunity.Location = new System.Drawing.Point(818, 4);
            this.buttonLiveCommunity.Name = "buttonLiveCommunity";
            this.buttonLiveCommunity.Padding = new System.Drawing.Size(7, 0);
            appearance3.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance3.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_click;
            appearance3.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance3.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonLiveCommunity.PressedAppearance = appearance3;
            this.buttonLiveCommunity.ShowFocusRect = false;
            this.buttonLiveCommunity.ShowOutline = false;
            this.buttonLiveCommunity.Size = new System.Drawing.Size(154, 19);
            this.buttonLiveCommunity.TabIndex = 4;
            this.buttonLiveCommunity.Text = "Show Live Community";
            this.buttonLiveCommunity.UseAppStyling = false;
            this.buttonLiveCommunity.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.buttonLiveCommunity.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonLiveCommunity.Click += new System.EventHandler(this.buttonLiveCommunity_Click);
            // 
            // buttonGoToForms
            // 
            appearance4.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance4.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(62)))));
            appearance4.Image = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.icn_forms_mode;
            appearance4.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_off;
            appearance4.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance4.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonGoToForms.Appearance = appearance4;
            this.buttonGoToForms.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.buttonGoToForms.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            appearance5.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance5.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_over;
            appearance5.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance5.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonGoToForms.HotTrackAppearance = appearance5;
            this.buttonGoToForms.ImageSize = new System.Drawing.Size(15, 13);
            this.buttonGoToForms.Location = new System.Drawing.Point(469, 4);
            this.buttonGoToForms.Name = "buttonGoToForms";
            this.buttonGoToForms.Padding = new System.Drawing.Size(7, 0);
            appearance6.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance6.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_click;
            appearance6.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance6.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonGoToForms.PressedAppearance = appearance6;
            this.buttonGoToForms.ShowFocusRect = false;
            this.buttonGoToForms.ShowOutline = false;
            this.buttonGoToForms.Size = new System.Drawing.Size(107, 19);
            this.buttonGoToForms.TabIndex = 3;
            this.buttonGoToForms.Text = "Go to Forms";
            this.buttonGoToForms.UseAppStyling = false;
            this.buttonGoToForms.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.buttonGoToForms.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonGoToForms.Click += new System.EventHandler(this.buttonGoToForms_Click);
            // 
            // buttonShowHideForms
            // 
            appearance7.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance7.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(62)))));
            appearance7.Image = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.icn_show_tax_form;
            appearance7.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_off;
            appearance7.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance7.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonShowHideForms.Appearance = appearance7;
            this.buttonShowHideForms.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.buttonShowHideForms.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            appearance8.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance8.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_over;
            appearance8.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance8.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonShowHideForms.HotTrackAppearance = appearance8;
            this.buttonShowHideForms.ImageSize = new System.Drawing.Size(15, 13);
            this.buttonShowHideForms.Location = new System.Drawing.Point(586, 4);
            this.buttonShowHideForms.Name = "buttonShowHideForms";
            this.buttonShowHideForms.Padding = new System.Drawing.Size(7, 0);
            appearance9.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance9.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.btn_status_click;
            appearance9.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance9.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.buttonShowHideForms.PressedAppearance = appearance9;
            this.buttonShowHideForms.ShowFocusRect = false;
            this.buttonShowHideForms.ShowOutline = false;
            this.buttonShowHideForms.Size = new System.Drawing.Size(120, 19);
            this.buttonShowHideForms.TabIndex = 2;
            this.buttonShowHideForms.Text = "Show Tax Form";
            this.buttonShowHideForms.UseAppStyling = false;
            this.buttonShowHideForms.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.buttonShowHideForms.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonShowHideForms.Click += new System.EventHandler(this.buttonShowHideForms_Click);
            // 
            // buttonMoreInfo
            // 
            appearance10.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(62)))));
            appearance10.Image = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.icn_moreinfo;
            appearance10.ImageBackground = global::Intuit.Dalvevik.Wte.Service.Interview.Properties.Resources.img_tile_btm_toolbar;
            appearance10.TextHAlignAsString = "Left";
            this.buttonMoreInfo.Appearance = appearance10;
            this.buttonMoreInfo.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.buttonMoreInfo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            appearance11.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance11.FontData.UnderlineAsString = "True";
            this.buttonMoreInfo.HotTrackAppearance = appearance11;
            this.buttonMoreInfo.ImageSize = new System.Drawing.Size(18, 18);
            this.buttonMoreInfo.Location = new System.Drawing.Point(10, 0);
            this.buttonMoreInfo.Margin = new System.Windows.Forms.Padding(0);
            this.buttonMoreInfo.Name = "buttonMoreInfo";
            appearance12.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this.buttonMoreInfo.PressedAppearance = appearance12;
            this.buttonMoreInfo.ShowFocusRect = false;
            this.buttonMoreInfo.ShowOutline = false;
            this.buttonMoreInfo.Size = new System.Drawing.Size(264, 26);
            this.buttonMoreInfo.TabIndex = 0;
            this.buttonMoreInfo.Text = "  Get help with this page";
            this.buttonMoreInfo.UseAppStyling = false;
            this.buttonMoreInfo.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.buttonMoreInfo.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonMoreInfo.Visible = false;
            this.buttonMoreInfo.Click += new System.EventHandler(this.buttonMoreInfo_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(62)))));
            this.label1.Location = new System.Drawing.Point(29, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(252, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "This page has no forms associated with it.";
            // 
            // interviewScrollPanel
            // 
            this.interviewScrollPanel.AutoScroll = true;
            this.interviewScrollPanel.AutoScrollMinSize = new System.Drawing.Size(975, 650);
            this.interviewScrollPanel.BackColor = System.Drawing.Color.White;
            this.interviewScrollPanel.Controls.Add(this.contentHolderPanel);
            this.interviewScrollPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.interviewScrollPanel.Location = new System.Drawing.Point(0, 59);
            this.interviewScrollPanel.Name = "interviewScrollPanel";
            this.interviewScrollPanel.Size = new System.Drawing.Size(992, 522);
            this.interviewScrollPanel.TabIndex = 7;
            // 
            // contentHolderPanel
            // 
            this.contentHolderPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.contentHolderPanel.AutoScroll = true;
            this.contentHolderPanel.AutoSize = true;
            this.contentHolderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contentHolderPanel.BackColor = System.Drawing.Color.White;
            this.contentHolderPanel.Controls.Add(this.liveCommunityHolder);
            this.contentHolderPanel.Controls.Add(this.interviewLayoutPanel);
            this.contentHolderPanel.Location = new System.Drawing.Point(0, 0);
            this.contentHolderPanel.Margin = new System.Windows.Forms.Padding(0);
            this.contentHolderPanel.MaximumSize = new System.Drawing.Size(985, 32767);
            this.contentHolderPanel.MinimumSize = new System.Drawing.Size(985, 640);
            this.contentHolderPanel.Name = "contentHolderPanel";
            this.contentHolderPanel.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.contentHolderPanel.Size = new System.Drawing.Size(985, 640);
            this.contentHolderPanel.TabIndex = 1;
            // 
            // liveCommunityHolder
            // 
            this.liveCommunityHolder.BackColor = System.Drawing.Color.White;
            this.liveCommunityHolder.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.liveCommunityHolder.Controls.Add(this.liveCommunityPanel);
            this.liveCommunityHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.liveCommunityHolder.Location = new System.Drawing.Point(703, 20);
            this.liveCommunityHolder.MaximumSize = new System.Drawing.Size(282, 610);
            this.liveCommunityHolder.MinimumSize = new System.Drawing.Size(282, 615);
            this.liveCommunityHolder.Name = "liveCommunityHolder";
            this.liveCommunityHolder.Size = new System.Drawing.Size(282, 615);
            this.liveCommunityHolder.TabIndex = 1;
            // 
            // liveCommunityPanel
            // 
            this.liveCommunityPanel.BackColor = System.Drawing.Color.White;
            this.liveCommunityPanel.Location = new System.Drawing.Point(6, 5);
            this.liveCommunityPanel.Margin = new System.Windows.Forms.Padding(0);
            this.liveCommunityPanel.MaximumSize = new System.Drawing.Size(272, 610);
            this.liveCommunityPanel.MinimumSize = new System.Drawing.Size(272, 610);
            this.liveCommunityPanel.Name = "liveCommunityPanel";
            this.liveCommunityPanel.Size = new System.Drawing.Size(272, 610);
            this.liveCommunityPanel.TabIndex = 0;
            // 
            // interviewLayoutPanel
            // 
            this.interviewLayoutPanel.AutoSize = true;
            this.interviewLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.interviewLayoutPanel.BackColor = System.Drawing.Color.White;
            this.interviewLayoutPanel.Controls.Add(this.myHeadingGraphic);
            this.interviewLayoutPanel.Controls.Add(this.myHeadingLabel);
            this.interviewLayoutPanel.Controls.Add(this.mySubheadingLabel);
            this.interviewLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.interviewLayoutPanel.Location = new System.Drawing.Point(0, 20);
            this.interviewLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.interviewLayoutPanel.MaximumSize = new System.Drawing.Size(685, 32767);
            this.interviewLayoutPanel.MinimumSize = new System.Drawing.Size(685, 250);
            this.interviewLayoutPanel.Name = "interviewLayoutPanel";
            this.interviewLayoutPanel.Size = new System.Drawing.Size(685, 250);
            this.interviewLayoutPanel.TabIndex = 0;
            this.interviewLayoutPanel.WrapContents = false;
            // 
            // myHeadingGraphic
            // 
            this.myHeadingGraphic.Location = new System.Drawing.Point(15, 15);
            this.myHeadingGraphic.Margin = new System.Windows.Forms.Padding(15, 15, 3, 3);
            this.myHeadingGraphic.Name = "myHeadingGraphic";
            this.myHeadingGraphic.Size = new System.Drawing.Size(568, 30);
            this.myHeadingGraphic.TabIndex = 2;
            this.myHeadingGraphic.TabStop = false;
            // 
            // myHeadingLabel
            // 
            this.myHeadingLabel.AutoSize = true;
            this.myHeadingLabel.Font = new System.Drawing.Font("Arial", 18.66F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.myHeadingLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.myHeadingLabel.Location = new System.Drawing.Point(15, 53);
            this.myHeadingLabel.Margin = new System.Windows.Forms.Padding(15, 5, 3, 9);
            this.myHeadingLabel.Name = "myHeadingLabel";
            this.myHeadingLabel.Size = new System.Drawing.Size(199, 22);
            this.myHeadingLabel.TabIndex = 0;
            this.myHeadingLabel.Text = "This is Heading Text";
            // 
            // mySubheadingLabel
            // 
            this.mySubheadingLabel.AutoSize = true;
            this.mySubheadingLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mySubheadingLabel.ForeColor = System.Drawing.Color.Blue;
            this.mySubheadingLabel.Location = new System.Drawing.Point(3, 84);
            this.mySubheadingLabel.Name = "mySubheadingLabel";
            this.mySubheadingLabel.Padding = new System.Windows.Forms.Padding(25, 3, 3, 5);
            this.mySubheadingLabel.Size = new System.Drawing.Size(197, 27);
            this.mySubheadingLabel.TabIndex = 1;
            this.mySubheadingLabel.Text = "This is a Subheading";
            // 
            // InterviewView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.interviewSplitContainer);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "InterviewView";
            this.Size = new System.Drawing.Size(992, 871);
            this.Load += new System.EventHandler(this.InterviewView_Load);
            this.Enter += new System.EventHandler(this.InterviewView_Enter);
            this.SizeChanged += new System.EventHandler(this.InterviewView_SizeChanged);
            this.interviewSplitContainer.Panel1.ResumeLayout(false);
            this.interviewSplitContainer.Panel2.ResumeLayout(false);
            this.interviewSplitContainer.Panel2.PerformLayout();
            this.interviewSplitContainer.ResumeLayout(false);
            this.interviewBottomPanel.ResumeLayout(false);
            this.interviewScrollPanel.ResumeLayout(false);
            this.interviewScrollPanel.PerformLayout();
            this.contentHolderPanel.ResumeLayout(false);
            this.contentHolderPanel.PerformLayout();
            this.liveCommunityHolder.ResumeLayout(false);
            this.interviewLayoutPanel.ResumeLayout(false);
            this.interviewLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myHeadingGraphic)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox myHeadingGraphic;
        private System.Windows.Forms.Label myHeadingLabel;
        private System.Windows.Forms.Label mySubheadingLabel;
        private System.Windows.Forms.Panel tabPanel;
        private NonScrollToControlPanel interviewScrollPanel;
        private System.Windows.Forms.Panel contentHolderPanel;
        private System.Windows.Forms.Panel liveCommunityHolder;
        private System.Windows.Forms.Panel liveCommunityPanel;
        private System.Windows.Forms.FlowLayoutPanel interviewLayoutPanel;
        private System.Windows.Forms.Panel interviewBottomPanel;
        private Infragistics.Win.Misc.UltraButton buttonMoreInfo;
        private System.Windows.Forms.SplitContainer interviewSplitContainer;
        private System.Windows.Forms.Label label1;
        private Infragistics.Win.Misc.UltraButton buttonShowHideForms;
        private Infragistics.Win.Misc.UltraButton buttonGoToForms;
        private Infragistics.Win.Misc.UltraButton buttonLiveCommunity;
    }
}
