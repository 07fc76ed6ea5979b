/*
 * Shows the form templates or form copies offered by an OpenAnyFormPresenter in a list, filtered
 * by one form set, and raises OpenFormTemplate or OpenFormCopy for the chosen row. The constructor
 * reads the saved view preferences, sets up the toolbar and fills both lists in that order. The
 * toolbar handlers then change the shared fields myShowCopies, filterVisibility or filterFormSet,
 * refresh the toolbar or lists, and store the preferences again. Only one list is visible at a
 * time, and each "open" action works on the list that is showing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// Provide a view that shows the "Open Any Form" window.
    public class OpenAnyFormView : UserControl
    {
        #region Designer Variables
        private IContainer components;
        private ToolStrip toolStrip;
        private ListView listView;
        private ColumnHeader colFormSetId;
        private ColumnHeader colFormId;
        private ColumnHeader colShortName;
        private ColumnHeader colVisibility;
        private ToolStripButton openSelectedFormButton;
        private ToolStripButton toggleVisibilityButton;
        private ColumnHeader colLongName;
        private ToolStripButton toggleTemplateCopies;
        private ListView listViewCopies;
        private Panel panel1;
        private Button openSelectedButton;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ToolStripDropDownButton selectFormSetDropDownButton;
        private CheckBox useLegacyPopup;
        #endregion

        #region Private Variables
        /// <summary>
        /// Preference keys, stored in the WntaPreferences configuration, that keep the copies mode,
        /// the visibility filter and the chosen form set between sessions.
        /// </summary>
        const string showCopiesKey = "Intuit.Dalvevik.Wte.Service.Forms.OpenAnyFormView.ShowCopiesPreference";
        const string showHiddenKey = "Intuit.Dalvevik.Wte.Service.Forms.OpenAnyFormView.ShowHiddenPreference";
        const string filterFormSetKey = "Intuit.Dalvevik.Wte.Service.Forms.OpenAnyFormView.FilterFormSetPreference";

        private bool myShowCopies;
        /// <summary>
        /// When true, the template list holds only templates marked Internal; when false, it holds
        /// all templates of the form set.
        /// </summary>
        private bool filterVisibility = true;
        /// <summary>
        /// Id of the form set both lists are filtered by. While it is empty, InitializeLists
        /// rebuilds the form-set drop-down and picks a form set.
        /// </summary>
        string filterFormSet = string.Empty;

        /// <summary>
        /// Form set read from the preferences. It is kept apart from filterFormSet so that
        /// filterFormSet stays empty and the first InitializeLists call still builds the drop-down.
        /// </summary>
        string seedFormSet;
        /// Presenter providing the information needed to display form templates and instances.
        OpenAnyFormPresenter myPresenter;
        #endregion

        #region Constructor
        /// Create a new view for the "Open Any Form"" window.
        /// <exception cref="ArgumentNullException">The <paramref name="presenter" /> is <c>null</c>.</exception>        
        public OpenAnyFormView(OpenAnyFormPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            myPresenter = presenter;
            InitializeComponent();
            // Both lists share one handler, which enables the bottom open button from whichever
            // list is currently shown.
            listView.SelectedIndexChanged += listView_SelectedIndexChanged;
            listViewCopies.SelectedIndexChanged += listView_SelectedIndexChanged;

            // Must run before InitializeLists, because the saved form set in seedFormSet picks the
            // first filter.
            ReadPreferences();
            updateToolbarButtonText();
            InitializeLists();
        }

        void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (myShowCopies)
                openSelectedButton.Enabled = listViewCopies.SelectedItems.Count > 0;
            else
                openSelectedButton.Enabled = listView.SelectedItems.Count > 0;
        }

        void ReadPreferences()
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            // Each stored value defaults to the field's starting value, so a missing key gives
            // copies off, the visibility filter on and no saved form set.
            myShowCopies = config.GetBoolean(showCopiesKey, myShowCopies);
            filterVisibility = config.GetBoolean(showHiddenKey, filterVisibility);
            seedFormSet = config.GetString(filterFormSetKey, filterFormSet);
        }

        void WritePreferences()
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            config.SetBoolean(showCopiesKey, myShowCopies);
            config.SetBoolean(showHiddenKey, filterVisibility);
            config.SetString(filterFormSetKey, filterFormSet);
            // Storing the whole configuration after every change keeps the three settings in step.
            ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);

        }

        #endregion

        #region Designer Methods
        /// <summary>
        /// Release the resources used by the view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, not during
            // finalization.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both lists sit inside panel1, with the template list docked at the top and the copies
        /// list at the bottom. updateToolbarButtonText later docks the visible list to Fill. A
        /// double-click on either list opens its selection.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OpenAnyFormView));
            this.toolStrip = new ToolStrip();
            this.selectFormSetDropDownButton = new ToolStripDropDownButton();
            this.toggleVisibilityButton = new ToolStripButton();
            this.toggleTemplateCopies = new ToolStripButton();
            this.openSelectedFormButton = new ToolStripButton();
            this.listView = new ListView();
            this.colFormId = new ColumnHeader();
            this.colShortName = new ColumnHeader();
            this.colLongName = new ColumnHeader();
            this.colVisibility = new ColumnHeader();
            this.colFormSetId = new ColumnHeader();
            this.listViewCopies = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.panel1 = new Panel();
            this.openSelectedButton = new Button();
            this.useLegacyPopup = new CheckBox();
            this.toolStrip.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.selectFormSetDropDownButton,
                this.toggleVisibilityButton,
                this.toggleTemplateCopies,
                this.openSelectedFormButton});
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(758, 25);
            this.toolStrip.TabIndex = 3;
            this.toolStrip.Text = "toolStrip1";
            // 
            // selectFormSetDropDownButton
            // 
            this.selectFormSetDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.selectFormSetDropDownButton.Image = (Image)resources.GetObject("selectFormSetDropDownButton.Image");
            this.selectFormSetDropDownButton.ImageTransparentColor = Color.Magenta;
            this.selectFormSetDropDownButton.Name = "selectFormSetDropDownButton";
            this.selectFormSetDropDownButton.Size = new Size(101, 22);
            this.selectFormSetDropDownButton.Text = "Select Form Set";
            // 
            // toggleVisibilityButton
            // 
            this.toggleVisibilityButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toggleVisibilityButton.Image = (Image)resources.GetObject("toggleVisibilityButton.Image");
            this.toggleVisibilityButton.ImageTransparentColor = Color.Magenta;
            this.toggleVisibilityButton.Name = "toggleVisibilityButton";
            this.toggleVisibilityButton.Size = new Size(93, 22);
            this.toggleVisibilityButton.Text = "Show All Forms";
            this.toggleVisibilityButton.Click += new EventHandler(this.toggleShowHiddenForms);
            // 
            // toggleTemplateCopies
            // 
            this.toggleTemplateCopies.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toggleTemplateCopies.Image = (Image)resources.GetObject("toggleTemplateCopies.Image");
            this.toggleTemplateCopies.ImageTransparentColor = Color.Magenta;
            this.toggleTemplateCopies.Name = "toggleTemplateCopies";
            this.toggleTemplateCopies.Size = new Size(79, 22);
            this.toggleTemplateCopies.Text = "Show Copies";
            this.toggleTemplateCopies.Click += new EventHandler(this.toggleTemplateCopies_Click);
            // 
            // openSelectedFormButton
            // 
            this.openSelectedFormButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.openSelectedFormButton.Enabled = false;
            this.openSelectedFormButton.Image = (Image)resources.GetObject("openSelectedFormButton.Image");
            this.openSelectedFormButton.ImageTransparentColor = Color.Magenta;
            this.openSelectedFormButton.Name = "openSelectedFormButton";
            this.openSelectedFormButton.Size = new Size(118, 22);
            this.openSelectedFormButton.Text = "Open Selected Form";
            this.openSelectedFormButton.Click += new EventHandler(this.CreateFormTemplateHandler);
            // 
            // listView
            // 
            this.listView.AllowColumnReorder = true;
            this.listView.CausesValidation = false;
            this.listView.Columns.AddRange(new ColumnHeader[] {
                this.colFormId,
                this.colShortName,
                this.colLongName,
                this.colVisibility,
                this.colFormSetId});
            this.listView.Dock = DockStyle.Top;
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            this.listView.Location = new Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new Size(758, 134);
            this.listView.TabIndex = 4;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            this.listView.SelectedIndexChanged += new EventHandler(this.formSelectionChanged);
            this.listView.DoubleClick += new EventHandler(this.CreateFormTemplateHandler);
            // 
            // colFormId
            // 
            this.colFormId.Text = "Form Id";
            this.colFormId.Width = 83;
            // 
            // colShortName
            // 
            this.colShortName.Text = "Short Name";
            this.colShortName.Width = 101;
            // 
            // colLongName
            // 
            this.colLongName.Text = "Long Name";
            this.colLongName.Width = 214;
            // 
            // colVisibility
            // 
            this.colVisibility.Text = "Visibility";
            this.colVisibility.Width = 82;
            // 
            // colFormSetId
            // 
            this.colFormSetId.Text = "FormSet";
            this.colFormSetId.Width = 153;
            // 
            // listViewCopies
            // 
            this.listViewCopies.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4,
                this.columnHeader5,
                this.columnHeader6});
            this.listViewCopies.Dock = DockStyle.Bottom;
            this.listViewCopies.FullRowSelect = true;
            this.listViewCopies.Location = new Point(0, 174);
            this.listViewCopies.MultiSelect = false;
            this.listViewCopies.Name = "listViewCopies";
            this.listViewCopies.Size = new Size(758, 134);
            this.listViewCopies.Sorting = SortOrder.Ascending;
            this.listViewCopies.TabIndex = 5;
            this.listViewCopies.UseCompatibleStateImageBehavior = false;
            this.listViewCopies.View = View.Details;
            this.listViewCopies.DoubleClick += new EventHandler(this.CreateFormTemplateHandler);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Address";
            this.columnHeader1.Width = 127;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Long Name";
            this.columnHeader2.Width = 235;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Used";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Done";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "POR";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "FormSet";
            this.columnHeader6.Width = 148;
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.Controls.Add(this.listView);
            this.panel1.Controls.Add(this.listViewCopies);
            this.panel1.Location = new Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(758, 308);
            this.panel1.TabIndex = 6;
            // 
            // openSelectedButton
            // 
            this.openSelectedButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.openSelectedButton.Location = new Point(600, 341);
            this.openSelectedButton.Name = "openSelectedButton";
            this.openSelectedButton.Size = new Size(152, 23);
            this.openSelectedButton.TabIndex = 7;
            this.openSelectedButton.Text = "Open Selected Form";
            this.openSelectedButton.UseVisualStyleBackColor = true;
            this.openSelectedButton.Click += new EventHandler(this.button1_Click);
            // 
            // useLegacyPopup
            // 
            this.useLegacyPopup.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.useLegacyPopup.AutoSize = true;
            this.useLegacyPopup.Location = new Point(477, 345);
            this.useLegacyPopup.Name = "useLegacyPopup";
            this.useLegacyPopup.Size = new Size(117, 17);
            this.useLegacyPopup.TabIndex = 8;
            this.useLegacyPopup.Text = "Use Legacy Popup";
            this.useLegacyPopup.UseVisualStyleBackColor = true;
            // 
            // OpenAnyFormView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.useLegacyPopup);
            this.Controls.Add(this.openSelectedButton);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip);
            this.Name = "OpenAnyFormView";
            this.Size = new Size(758, 374);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Public Events

        /// <summary>
        /// Event for Form Template opening.
        /// </summary>
        public event EventHandler<ContainerEventArgs> OpenFormTemplate = delegate { };

        /// <summary>
        /// Event for Form Copy opening.
        /// </summary>
        public event EventHandler<ContainerEventArgs> OpenFormCopy = delegate { };
        #endregion

        #region Public Methods
        /// <summary>
        /// Gives callers in the same assembly the template list control, including its items, each
        /// tagged with its ContainerTemplate.
        /// </summary>
        internal ListView InternalListView
        {
            get { return listView; }
        }
        #endregion
        #region Private Methods
        private void InitializeLists()
        {
            var templatelist = myPresenter.ContainerTemplates;
            if (string.IsNullOrEmpty(filterFormSet))
            {
                // Runs only while no form set is chosen, so choosing a form set later leaves the
                // existing drop-down items in place.
                selectFormSetDropDownButton.DropDownItems.Clear();
                foreach (ContainerTemplateList tempList in templatelist)
                {
                    // A saved form set wins only if it still appears among the presenter's
                    // template lists.
                    if (tempList.Parent.Id == seedFormSet)
                        filterFormSet = tempList.Parent.Id;

                    ToolStripMenuItem newMenu = new ToolStripMenuItem(tempList.Parent.Id);
                    newMenu.Tag = tempList.Parent.Id;
                    newMenu.Click += new EventHandler(selectNewFormSetFilter);
                    selectFormSetDropDownButton.DropDownItems.Add(newMenu);
                }

                // For example, if the saved set is no longer present and the first list's parent
                // is "FS1", the filter becomes "FS1". With no template lists the filter stays
                // empty.
                if(string.IsNullOrEmpty(filterFormSet) && templatelist.Count > 0)
                    filterFormSet = templatelist[0].Parent.Id;
            }
            // Template lists
            listView.Items.Clear();
            foreach (ContainerTemplateList tempList in templatelist)
            {
                if (filterFormSet != tempList.Parent.Id)
                    continue;

                foreach (ContainerTemplate template in tempList.Templates)
                {
                    // The filter has two states: when it is on, only Internal templates pass; when
                    // it is off, every template passes.
                    if (!filterVisibility || template.Internal)
                    {
                        // The id is split only at the first '$'. "FS$1040" is shown as "1040", and
                        // an id with no '$' is shown whole.
                        string[] idParts = template.Id.Split(new[] { '$' }, 2);
                        ListViewItem item = new ListViewItem(new[] 
                        { 
                            idParts.Length > 1 ? idParts[1] : template.Id, 
                            template.ShortName, 
                            template.LongName, 
                            (template.Internal ? "Hidden" : string.Empty),
                            tempList.Parent.Id
                        });
                        // The Tag carries the template so that CreateFormTemplateHandler can raise
                        // the event without looking it up again.
                        item.Tag = template;
                        listView.Items.Add(item);
                    }
                }
            }

            // Copy lists
            listViewCopies.Items.Clear();
            foreach (ContainerCopyList copyList in myPresenter.ContainerCopies)
            {
                // Copy lists are matched by the id of their parent's Template, not by Parent.Id as
                // the template lists are.
                if (filterFormSet != copyList.Parent.Template.Id)
                    continue;
                foreach (ContainerCopy copy in copyList.Containers)
                {
                    // Splitting the address gives "FS$W2" as "W2" in the address column and "FS"
                    // in the form set column. An address with no '$' appears whole in both
                    // columns.
                    string[] addressParts = copy.Address.Split(new[] { '$' }, 2);
                    ListViewItem item = new ListViewItem(new[] {
                        addressParts.Length > 1 ? addressParts[1] : copy.Address, 
                        copy.LongName,
                        copy.Used == true ? "Yes" : "",
                        copy.Done == true ? "Yes" : "",
                        copy.PartOfReturn == true ? "Yes" : "",
                        addressParts[0], // formset
                    });
                    item.Tag = copy;
                    listViewCopies.Items.Add(item);
                }
            }
        }

        private void formSelectionChanged(object sender, EventArgs e)
        {
            // This handler feeds only the toolbar button and looks only at the template list,
            // whatever mode is active.
            openSelectedFormButton.Enabled = listView.SelectedItems.Count > 0;
        }

        void updateToolbarButtonText()
        {
            // Only the label is set here; the list contents are refreshed by InitializeLists.
            if (filterVisibility)
                toggleVisibilityButton.Text = "Show Visible";
            else
                toggleVisibilityButton.Text = "Show Only Hidden";

            if (myShowCopies)
            {
                // The visibility toggle applies only to templates, so it is disabled while copies
                // are shown.
                toggleVisibilityButton.Enabled = false;
                toggleTemplateCopies.Text = "Show Form Templates";
                listViewCopies.Dock = System.Windows.Forms.DockStyle.Fill;
                listView.Visible = false;
                listViewCopies.Visible = true;
            }
            else
            {
                toggleVisibilityButton.Enabled = true;
                toggleTemplateCopies.Text = "Show Form Copies";
                listView.Dock = System.Windows.Forms.DockStyle.Fill;
                listView.Visible = true;
                listViewCopies.Visible = false;
            }
            // The newly shown list's selection is not checked here, so the bottom button starts
            // disabled until a selection change enables it.
            openSelectedButton.Enabled = false;
        }

        void toggleShowHiddenForms(object sender, EventArgs e)
        {
            // The filter is flipped first so that the label, the list contents and the stored
            // preference all use the new value.
            filterVisibility = !filterVisibility;
            updateToolbarButtonText();
            InitializeLists();
            WritePreferences();
        }

        private void toggleTemplateCopies_Click(object sender, EventArgs e)
        {
            myShowCopies = !myShowCopies;
            updateToolbarButtonText();
            // Clears the selection of the list that has just been shown, so a stale selection
            // cannot be opened. The lists are not reloaded here, because copies mode does not
            // change their contents.
            if (myShowCopies)
            {
                foreach (var item in listViewCopies.Items)
                    ((ListViewItem)item).Selected = false;
            }
            else
            {
                foreach (var item in listView.Items)
                    ((ListViewItem)item).Selected = false;
            }

            WritePreferences();
        }

        private void selectNewFormSetFilter(object sender, EventArgs e)
        {
            ToolStripMenuItem m = sender as ToolStripMenuItem;
            if (m == null)
                return;
            // The Tag holds the form set id set in InitializeLists. Because it is not empty, the
            // following reload keeps the existing drop-down.
            filterFormSet = m.Tag as string;
            InitializeLists();
            WritePreferences();
        }

        /// <summary>
        /// MultiSelect is off on both lists, so one event is raised at most. The events start with
        /// an empty delegate, so raising them without subscribers does not throw.
        /// </summary>
        internal void CreateFormTemplateHandler(object sender, EventArgs e)
        {
            if (myShowCopies)
            {
                foreach (ListViewItem item in listViewCopies.SelectedItems)
                {
                    ContainerCopy container = item.Tag as ContainerCopy;

                    if (container != null)
                    {
                        // The legacy check box state is passed along with the selected copy.
                        OpenFormCopy(this, new ContainerEventArgs(container, this.useLegacyPopup.Checked));
                    }
                }
            }
            else
            {
                foreach (ListViewItem item in listView.SelectedItems)
                {
                    ContainerTemplate template = item.Tag as ContainerTemplate;

                    if (template != null)
                    {
                        OpenFormTemplate(this, new ContainerEventArgs(template, this.useLegacyPopup.Checked));
                    }
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The bottom button uses the same open path as the toolbar button and a double-click.
            CreateFormTemplateHandler(this, new EventArgs());
        }
        #endregion

        #region Delegates

        private delegate void UpdateFormSetTextHandler(string updatedText);
        #endregion
    }
}
